/*
 * Deletes the saved nation file if it exists. A failed delete calls error. With no file there is
 * nothing to delete.
 */
using System;
using System.IO;

/* 
 * 删除任何之前登录的记录
 */
public class C3_DeleteLocalData : Task
{
    public override void run()
    {

        if (File.Exists(Game.instance.getMyNationXMLPath()))
        {
            try
            {
                string path = Game.instance.getMyNationXMLPath();
                File.Delete(path);
                Console.WriteLine("Delete File Done");
            }
            catch (Exception)
            {
                error();
            }
        }
        // Reached on every path, including right after error from a failed delete.
        complete();
    }
}

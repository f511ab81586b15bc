/*
 * Shows and removes a mask spawned from the CommonMask resource prefab, keeping the live copy in a
 * static field so Show adds nothing while one exists; destroy clears it and any loading animation
 * by their clone names.
 */
using UnityEngine;

public class CommonMask : MonoBehaviour
{
    public static CommonMask _instance;
    
    
    public static CommonMask instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CommonMask();
            }
			
            return _instance;
        }
    }
    
    
    public static void Show ()
    {
        // Unity's null check treats a destroyed mask as null, so Show works again after Hide.
        if (_instance != null) return;
        GameObject prefab = Resources.Load("CommonMask") as GameObject;
        GameObject mask = Instantiate(prefab) as GameObject;
        mask.transform.position = new Vector3(0, 0, -99);
        _instance = mask.GetComponent<CommonMask>();
    }
	
    public static void Hide ()
    {
        if (_instance) 
        {
            Log.Debug("CommonMask.Hide()");
            Destroy(_instance.gameObject);
        }
    }

    public static void destroy()
    {
        Log.Debug("CommonMask.destroy()");
        // Unity names each instantiated copy as the prefab name plus "(Clone)".
        DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
        DestroyObject(GameObject.Find("CommonMask(Clone)"));
    }
    

    public void playAnim()
    {
        GameObject prefab = Resources.Load("gslPrefab/loadingPrefab") as GameObject;
        GameObject loading = Instantiate(prefab) as GameObject;
        loading.transform.position = new Vector3(560, 380, -15);
    }
}

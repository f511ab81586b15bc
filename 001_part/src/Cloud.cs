/*
 * Scrolls a cloud left by speed units every frame and respawns it past the right edge of the
 * screen once it passes x = -200.
 */
using UnityScript.Lang;
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Cloud : MonoBehaviour
{
    public float speed;

    public Cloud()
    {
        speed = 1f;
    }

    public virtual new void Start()
    {
        newCloud();
    }

    /// <summary>
    /// Movement is per frame, not scaled by Time.deltaTime, so the on-screen speed depends on frame
    /// rate.
    /// </summary>
    public virtual new void Update()
    {
        float newX = ((Component)this).transform.position.x - speed;
        Vector3 position = ((Component)this).transform.position;
        float assignedX;
        position.x = (assignedX = newX);
        Vector3 assignedPosition;
        ((Component)this).transform.position = (assignedPosition = position);
        if (((Component)this).transform.position.x >= -200f)
        {
            return;
        }
        newCloud();
    }

    /// <summary>
    /// Integer Random.Range excludes its max, so x lands from Screen.width+200 to Screen.width+999
    /// (1224 to 2023 on a 1024-wide screen). y lands from 100 to Screen.height-51, and speed
    /// becomes 1 or 2.
    /// </summary>
    public virtual void newCloud()
    {
        int startX = Screen.width + 200 + UnityEngine.Random.Range(0, 800);
        Vector3 position = ((Component)this).transform.position;
        int startY;
        Vector3 position2;
        float assignedX;
        position.x = (assignedX = startX);
        Vector3 assignedPosition;
        ((Component)this).transform.position = (assignedPosition = position);
        startY = UnityEngine.Random.Range(100, Screen.height - 50);
        position2 = ((Component)this).transform.position;
        float assignedY;
        position2.y = (assignedY = startY);
        Vector3 assignedPosition2;
        ((Component)this).transform.position = (assignedPosition2 = position2);
        speed = UnityEngine.Random.Range(1, 3);
    }

    public virtual void Main()
    {
    }
}

/*
 * Moves a powerup across the x–z plane by speed times direction sign. A direction turns around
 * once the object passes the field's edges: x from -9 to 9, and z (named Y here) from -7 to 6. A
 * direction of 0 leaves that axis still.
 */
using UnityEngine;

public class PowerupMovementController : MonoBehaviour
{
    private const int minX = -9;
    private const int maxX = 9;
    private const int minY = -7;
    private const int maxY = 6;

    public int dirX = 0;
    public int dirY = 0;
    public float speedX;
    public float speedY;



    void Start()
    {
    }
    
    void Update()
    {
        transform.position += new Vector3(speedX* dirX * Time.deltaTime, 0, speedY* dirY * Time.deltaTime);

        if(transform.position.x < minX)
        {
            dirX = 1;
        }
        if(transform.position.z < minY)
        {
            dirY = 1;
        }

        if (transform.position.x > maxX)
        {
            dirX = -1;
        }
        if (transform.position.z > maxY)
        {
            dirY = -1;
        }
    }
}

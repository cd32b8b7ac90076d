/*
 * Moves the camera toward the target plus offset on each physics step, easing by smoothSpeed and
 * keeping the view inside the level walls. Start finds the target and turns the wall positions
 * into limits for the camera centre, which FixedUpdate then applies.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float smoothSpeed = 0.125f;
    public Vector3 offset = new Vector3(0, 2, -10);
    
    private Camera cam;
    private float halfHeight;
    private float halfWidth;
    private float leftBound;
    private float rightBound;
    private float bottomBound;

    void Start()
    {
        // Hedef belli olmadiginda oyuncuyu bulmak için tanimlanmistir.
        if (target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target = player.transform; 
            }
        }

        cam = GetComponent<Camera>();
        // For an orthographic camera, orthographicSize is half the view height. With size 5 and a
        // 16:9 aspect, the half width is about 8.89.
        halfHeight = cam.orthographicSize;
        halfWidth = halfHeight * cam.aspect;

        GameObject leftWall = GameObject.Find("LeftBound");
        GameObject rightWall = GameObject.Find("RightBound");
        GameObject bottomWall = GameObject.Find("BottomBound");
        
        // The limits are inset by half the view, so the view's edge stops at each wall rather than
        // its centre. If any of the three walls is missing, all limits stay 0 and FixedUpdate pins
        // x at 0.
        if (leftWall && rightWall && bottomWall)
        {
            leftBound = leftWall.transform.position.x + halfWidth;
            rightBound = rightWall.transform.position.x - halfWidth;
            bottomBound = bottomWall.transform.position.y + halfHeight;
        }
    }

    void FixedUpdate()
    {
        if (target == null)
            return;

        Vector3 desiredPosition = target.position + offset;
        
        //Yatay sinir koruma
        float clampedX = Mathf.Clamp(desiredPosition.x, leftBound, rightBound);
        //Dikey sinir koruma
        float clampedY = Mathf.Clamp(desiredPosition.y, bottomBound, desiredPosition.y);
        desiredPosition.x = clampedX;
        desiredPosition.y = clampedY;
        
        // Each step covers smoothSpeed of the remaining gap. At 8 units away with 0.125, the
        // camera moves 1 unit.
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;
    }
}

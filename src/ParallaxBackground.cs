/*
 * Shifts a background sprite by a fraction of the camera's movement each frame, so it appears to
 * scroll more slowly than the foreground. Start measures the sprite and turns the level walls into
 * x limits for its centre.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    public float parallaxEffectX = 0.5f; 
    public Transform cameraTransform;
    private float leftBound;
    private float rightBound;  
    private float bottomBound;
    private Vector3 lastCameraPosition;
    private float backgroundWidth;
    private float backgroundHeight;

    void Start()
    {
        if (cameraTransform == null)
            cameraTransform = Camera.main.transform;

        lastCameraPosition = cameraTransform.position;
        
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        // These hold half the sprite's width and height, so the limits keep the sprite's edges
        // inside the walls.
        backgroundWidth = sr.bounds.size.x / 2;
        backgroundHeight = sr.bounds.size.y / 2; 
        
        GameObject leftWall = GameObject.Find("LeftBound");
        GameObject rightWall = GameObject.Find("RightBound");
        GameObject bottomWall = GameObject.Find("BottomBound");
        
        if (leftWall && rightWall && bottomWall)
        {
            leftBound = leftWall.transform.position.x + backgroundWidth;
            rightBound = rightWall.transform.position.x - backgroundWidth;
            bottomBound = bottomWall.transform.position.y + backgroundHeight;
        }
    }

    void LateUpdate()
    {
        Vector3 deltaMovement = cameraTransform.position - lastCameraPosition;
        // With parallaxEffectX at 0.5, a camera move of 2 units moves the background 1 unit, so
        // against the view it drifts back by 1.
        Vector3 newPosition = transform.position + deltaMovement * parallaxEffectX;
        
        // Only x is clamped. If a wall is missing, both limits are 0 and x is pinned at 0.
        newPosition.x = Mathf.Clamp(newPosition.x, leftBound, rightBound);
        
        transform.position = newPosition;
        
        // The camera position is stored after moving, so the next frame's delta counts only new
        // camera motion.
        lastCameraPosition = cameraTransform.position;
    }
}

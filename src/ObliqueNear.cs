using UnityEngine;

public class ObliqueNear : MonoBehaviour {
	public Transform plane;
	
    public Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)  {      
        // q is the frustum corner opposite the clip plane, mapped back into camera space.
        Vector4 q = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1.0f, 1.0f);
        // Scaling so the new far plane passes through q.
        Vector4 c = clipPlane * (2.0F / (Vector4.Dot (clipPlane, q)));
        
        // third row = clip plane - fourth row
        projection[2] = c.x - projection[3];
        projection[6] = c.y - projection[7];
        projection[10] = c.z - projection[11];
        projection[14] = c.w - projection[15];
        
        return projection;
    }
    
    public void OnPreCull()
    {
        // The projection set last frame stays until reset; the oblique plane is worked from the camera's own.
        GetComponent<Camera>().ResetProjectionMatrix();
        Matrix4x4 projection = GetComponent<Camera>().projectionMatrix;
        Matrix4x4 worldToCam = GetComponent<Camera>().worldToCameraMatrix;

        //Get clip plane
        Vector3 pt = worldToCam.MultiplyPoint(plane.position);
        // The negated up picks which side gets culled; flipping it culls the other side.
        Vector3 normal = worldToCam.MultiplyVector(-plane.up);
        normal.Normalize();

        Vector4 clipPlane = normal;
        clipPlane.w = -Vector3.Dot(normal, pt);

        //Set new oblique near to cull objects behind the clip plane
        GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
    }
}

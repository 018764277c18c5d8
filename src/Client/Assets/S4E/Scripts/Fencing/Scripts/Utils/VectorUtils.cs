/*
 * Converts between Unity vectors and S.Vect3 component by component, and maps points into and out
 * of a local space given by position, rotation and scale without needing a Transform.
 */
using UnityEngine;

namespace Fencing
{
	public static class VectorUtils
	{
		public static S.Vect3 ToProtobufV3(Vector3 v3)
		{
		    return new S.Vect3
		    {
		        X = v3.x,
                Y = v3.y,
                Z = v3.z,
            };

		}

		/// <summary>
		/// Extension method, so it can be called as v3.ToUnityV3() on an S.Vect3.
		/// </summary>
		public static Vector3 ToUnityV3(this S.Vect3 v3)
		{
		    return new Vector3
		    {
		        x = v3.X,
                y = v3.Y,
                z = v3.Z
            };
		}
        
	    /// <summary>
	    /// TRS applies scale, then rotation, then translation. With position (1,0,0), identity
	    /// rotation and scale (2,2,2), the point (1,1,1) maps to (3,2,2).
	    /// </summary>
	    public static Vector3 TransformPoint(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 point)
	    {
            return Matrix4x4.TRS(position, rotation, scale).MultiplyPoint(point);
	    }

        
	    public static Vector3 InverseTransformPoint(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 point)
	    {
            // Uses the inverse of the same TRS matrix, so the example above maps (3,2,2) back to
            // (1,1,1).
            return Matrix4x4.TRS(position, rotation, scale).inverse.MultiplyPoint(point);
	    }
        
	    private static Quaternion NormalizeQuaternion(Quaternion q)
	    {
	        Quaternion result = q;
	        float num = 0.0f;
	        for (int index = 0; index < 4; ++index)
	        {
	            num += result[index] * result[index];
	        }
	        float d = 1.0f / Mathf.Sqrt(num);
	        for (int index = 0; index < 4; ++index)
	        {
	            result[index] *= d;
	        }
	        return result;
	    }
    }
}

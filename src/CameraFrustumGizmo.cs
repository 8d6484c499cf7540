/*
 * Draws the attached camera's view volume as an editor gizmo in the chosen color: a wire box for
 * orthographic cameras and a frustum otherwise. The previous Gizmos color and matrix are restored
 * afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFrustumGizmo : MonoBehaviour
{	
	public Color color;
	
	public virtual void OnDrawGizmos()
	{
		Color oldColor = Gizmos.color;
		Matrix4x4 oldMatrix = Gizmos.matrix;
		
		Gizmos.color = color;
		Gizmos.matrix = Matrix4x4.TRS( transform.position, transform.rotation, new Vector3( 1f, camera.aspect, 1f ) );
		
		if ( camera.orthographic )
		{
			float spread = camera.farClipPlane - camera.nearClipPlane;
			// The box depth spans near to far and is centred between them, so near 1 and far 11
			// give spread 10 centred at z 6.
			float center = ( camera.farClipPlane + camera.nearClipPlane ) * 0.5f;
			Gizmos.DrawWireCube( new Vector3( 0, 0, center ), new Vector3( camera.orthographicSize * 2 * camera.aspect, camera.orthographicSize * 2 / camera.aspect, spread ) );
		}
		else
		{
			Gizmos.DrawFrustum( Vector3.zero, camera.fieldOfView, camera.farClipPlane, camera.nearClipPlane, camera.aspect );
		}
		
		Gizmos.matrix = oldMatrix;
		Gizmos.color = oldColor;
	}
}

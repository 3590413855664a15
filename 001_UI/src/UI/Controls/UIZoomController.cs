/*
 * Pinch-zooms a container with two touches. On each LateUpdate it compares the fingers' distance
 * in this frame with the previous frame and scales the container by one fixed step, up or down,
 * clamped to m_zoomBounds.
 */
using UnityEngine;

namespace UI.Controls
{
    public class UIZoomController : MonoBehaviour
    {
        public Transform m_zoomContainer;
        public Vector2 m_zoomBounds = new Vector2(0.5f,2.35f);
		public float m_zoomStep = 0.05f;
		// Update is called once per frame
		void LateUpdate ()
		{
			Zoom();
		}
		
		void Zoom()
		{
			if( Input.touchCount == 2 )
			{
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);
				
				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition ;
				Vector2  touchOnePrevPos = touchOne.position - touchOne.deltaPosition ;
				
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// A negative value means the fingers moved apart. For example, a previous distance
				// of 200 and a current one of 220 give -20 and a zoom in, while equal distances
				// change nothing.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
				
				if( deltaMagnitudeDiff < 0 )
				{
					ZoomIn();
				}
				else if( deltaMagnitudeDiff > 0)
				{
					ZoomOut();
				}
			}
		}
		
		void ZoomIn()
		{
			ZoomContainer( m_zoomStep );
		}
		
		void ZoomOut()
		{
			ZoomContainer( -m_zoomStep );
		}
		
		void ZoomContainer( float step )
		{
			// Only the x scale is read, and all three axes are set to the result. From 2.32, a
			// step of 0.05 gives 2.37, which is clamped to 2.35.
			float zoom = m_zoomContainer.localScale.x + step;
			zoom = Mathf.Clamp( zoom, m_zoomBounds.x, m_zoomBounds.y );
			m_zoomContainer.localScale = new Vector3( zoom, zoom, zoom );
		}
    }
}

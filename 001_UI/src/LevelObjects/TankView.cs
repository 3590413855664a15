/*
 * Holds the parts of one tank model that the player code drives, such as the cannon, body, muzzle
 * point, renderer and movement clip. It also applies team colours and switches the model's
 * particle effects.
 */
using UnityEngine;
using Utils;

namespace LevelObjects
{
		public class TankView : MonoBehaviour
		{

			public Transform m_cannon;
			public Transform m_body;

			public Renderer m_bodyRenderer;

			public Transform m_bulletSpawn;

			public AudioClip m_audioMove;

			public Transform m_addBulletEffect;

			public Color m_primaryColor = Color.white;
			public Color m_secondaryColor = Color.white;

			private Renderer m_viewRenderer;

			// Use this for initialization
			void Start()
			{
				m_viewRenderer = m_body.GetComponent<Renderer>();
			}

			/// <summary>
			/// False until Start has cached the body renderer or when the body has none; otherwise
			/// it reports Unity's isVisible, which holds while any camera renders it.
			/// </summary>
			public bool IsVisible
			{
				get
				{
					// check rendere
					if (m_viewRenderer == null)
					{
						return false;
					}

					return m_viewRenderer.isVisible;
				}
			}

			/// <summary>
			/// Writes both colours to the _PrimaryColor and _SecondaryColor shader properties of
			/// the body and cannon materials. Reading .material makes a per-renderer copy.
			/// </summary>
			public void SetColors(Color primary, Color secondary)
			{
				m_primaryColor = primary;
				m_secondaryColor = secondary;

				m_body.GetComponent<MeshRenderer>().material.SetColor("_PrimaryColor", m_primaryColor);
				m_body.GetComponent<MeshRenderer>().material.SetColor("_SecondaryColor", m_secondaryColor);

				m_cannon.GetComponent<MeshRenderer>().material.SetColor("_PrimaryColor", m_primaryColor);
				m_cannon.GetComponent<MeshRenderer>().material.SetColor("_SecondaryColor", m_secondaryColor);
			}

			/// <summary>
			/// Checks only direct children, activating or deactivating each one that has a
			/// ParticleSystem.
			/// </summary>
			public void EnableParticles(bool bEnable)
			{
				for (int i = 0; i < transform.childCount; ++i)
				{
					ParticleSystem ps = transform.GetChild(i).GetComponent<ParticleSystem>();

					if (ps != null)
					{
						ps.gameObject.SetActive(bEnable);
					}
				}
			}
		}
}

/*
 * On Start, destroys every GUIParticle object when Main reports low mode; otherwise it rescales
 * their particle systems to the unit's size relative to baseScale. unitTrans falls back to this
 * transform.
 */
using UnityEngine;

public class ParticleSizeFromUnit : MonoBehaviour
{
	public Transform unitTrans;
	public GameObject[] GUIParticle;
	
	ParticleSystem[] parSys;
	public float baseScale = 8.0f;
	
	void Start()
	{
		if( unitTrans == null )
		{
			unitTrans = transform;
		}
		
		if( Main.instance != null && Main.instance.isLowModeOption )
		{
			for( int i = 0; i < GUIParticle.Length; i++ )
			{
				Destroy( GUIParticle[i] );
			}
			GUIParticle = null;
		}
		else
		{
			if( unitTrans.lossyScale.x != baseScale )
			{
				// Ratio of the unit's world x-scale to baseScale: a lossy x of 4 with baseScale 8
				// gives 0.5, which halves size, gravity, speed and child offsets.
				float scale = unitTrans.lossyScale.x / baseScale;
				for( int i = 0; i < GUIParticle.Length; i++ )
				{
					if( GUIParticle[i] != null )
					{
						parSys = GUIParticle[i].GetComponentsInChildren<ParticleSystem>();
						for( int j = 0; j < parSys.Length; j++ )
						{
							parSys[j].time = 0.0f;
							
							parSys[j].startSize *= scale;
							parSys[j].gravityModifier *= scale;
							
							if( parSys[j].startSpeed > 0.01f )
							{
								parSys[j].startSpeed *= scale;
							}
							
							if( parSys[j].transform != GUIParticle[i].transform )
							{
								parSys[j].transform.localPosition *= scale;
							}
						}
					}
				}
			}
		}
	}
}

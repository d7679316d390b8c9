/*
 * Makes the host nearly transparent for a time and clears enemy aggro on it. The constructor sets
 * the type and the Run state, then init applies the undying shader with 0.1 alpha. Update counts
 * the time down and resets aggro twice, one second apart. Release restores the base shader and
 * removes the component.
 */
using UnityEngine;

public class InvisibleComponent : ComponentBase
{
	float runTime = 0.0f;
	Color InvisibleColor = Color.white;


	float nCheckTime = 1.0f;
	/// <summary>
	/// Aggro is reset twice in all, at 1 and 2 seconds of unpaused running time.
	/// </summary>
	int nCheckCnt = 2;

	public InvisibleComponent (ComponentController _con, float endTime) : base(_con)
	{
		runTime = endTime;
		comType = ComponentType.InvisibleComponent;
        m_State = CompState.Run;
		init ();
	}

	public override void init ()
	{
		InvisibleColor.a = 0.1f;
		
		controller.set_ChangeShader (TextData.ShaderUndying, InvisibleColor);
	}
	
	public override void InitRound ()
	{
		setRelease ();
	}
	
	public override void pauseUnit (bool isPause)
	{
		if(m_State < CompState.End)
			m_State = (isPause ? CompState.Pause : CompState.Run);
	}

	public void setRelease()
	{
		m_State = CompState.End;
		
		controller.set_BaseShader ();
		controller.remove_ComponentInGame (ComponentType.InvisibleComponent);
	}
	
	public void add_Time(float endTime)
	{
		if (m_State == CompState.Run) {
			// The remaining time is replaced, not extended. With 5 seconds left, add_Time(2)
			// leaves 2.
			runTime = endTime;
		}
	}
	
	public override void Update ()
	{
		if (m_State != CompState.Run) return;

		runTime -= Time.deltaTime;

		if(nCheckCnt > 0)
		{
			nCheckTime -= Time.deltaTime;
			if ( nCheckTime <= 0)
			{
				UnitManager.instance.resetAggro(controller);
				nCheckTime = 1.0f;
				nCheckCnt--;
			}
		}

		if (runTime <= 0.0f) 
		{
			setRelease();		
		}
	}
	
	public override void destroy ()
	{
		controller.set_BaseShader ();
	}
}

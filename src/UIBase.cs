/*
 * Base class for UI screens: a screen gets its type, info type and an optional object from
 * set_BaseData, then is shown by BringIn and hidden by Dismiss, which both set the m_bRun flag.
 * The other virtual methods are empty hooks that subclasses override. Check_BackKeyEvent returns
 * true unless a subclass overrides it. UIClickObj reads uiInfoType to tell which screen is
 * current, and the town screen overrides the party hooks.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public enum UIAniState
    {
        Init = 0,
        Run = 1,
        End = 2
    }
	
    protected UIAniState m_UIAniState;
	
    protected bool m_bRun;
    protected bool m_bInit;
	
    protected UI_Type m_uiType;
    protected UI_InfoType m_uiInfoType;
	
    protected object m_Obj;
	
    public UISaveForm m_SaveFormData;
	
	/// <summary>
	/// World x coordinate that Dismiss moves the object to, besides deactivating it.
	/// </summary>
	float dismissPos = -4000.0f;
	
    #region Init Method
    public virtual void set_BaseData(UI_Type _uiType, UI_InfoType _uiInfoType, object _obj = null)
    {
        m_uiType = _uiType;
        m_uiInfoType = _uiInfoType;
        m_Obj = _obj;
    }

    //UI 로 진입시 호출
    public virtual void BringIn()
    {
        m_bRun = true;
        gameObject.SetActive(true);
		// Only the local x is reset to 0, so the screen comes back to its column and keeps its own
		// y and z.
		transform.localPosition = new Vector3(0.0f, transform.localPosition.y, transform.localPosition.z);
    }

	public virtual void Dismiss()
    {
        m_bRun = false;
        gameObject.SetActive(false);
		// Dismiss sets the world position, so the world y is also zeroed; BringIn restores local x
		// only.
		transform.position = new Vector3(dismissPos, 0.0f, transform.position.z);
    }

    public virtual void Recycle_BringIn()
    {

    }

    public virtual void Recycle_Dismiss()
    {

    }
	
	// UI 에서만 쓸 값들을 리프레쉬 한다
	public virtual void refreshValue()
	{
		
	}
	
	public virtual void backPopUp()
	{
		
	}

    #endregion

    #region Property
	public virtual void DeviceBackBtn() {}
    public UI_Type uiType { get { return m_uiType; } }
    public UI_InfoType uiInfoType { get { return m_uiInfoType; } }
    public UIAniState uiAniState { get { return m_UIAniState; } }

    #endregion

    #region SaveData Method
    public virtual void Save_UI()
    {
    }

    public virtual void Load_UI()
    {
    }
    #endregion

    public virtual bool Check_BackKeyEvent()
    {
        return true;
    }
	
	public virtual void PartyAdd(PartyCombieTableData _pData) {
	}
	
	public virtual void PartyRemove(PartyCombieTableData _pData) {
	}
}

/*
 * Animates one dropped reward item with a state machine that Update advances each frame.
 * set_ItemDropPos places the item and starts Drop, which slides it horizontally to a random point.
 * For non-gold items, EndEffect then plays a short squash-and-stretch pulse; gold skips it. In End
 * the item rests until the company state is battle or all-clear, and move_UIIcon then flies it
 * toward the UI get-item icon in MoveUI. On arrival the item is handed to the item manager and set
 * to Destroy, which stops all per-frame work. Update reads itemObj and getItemData, both of which
 * set_ItemDropPos assigns.
 */
using UnityEngine;

public class FreeCompanyItemCon : MonoBehaviour 
{
	private enum State
	{
		Init = 0,
		Drop = 1,
		EndEffect,
		MoveUI,
		End,
		Destroy,
	}

	private GameObject itemObj;

	private Animation m_Ani;
	public GameObject m_Model;
	public Item_IconObj m_ItemIcon;

	public FreeCompanyBoxEffect m_BoxEffect;

	public Material[] m_GradeMat;

	private float m_fEndTime;
	public float endTime
	{
		get{return m_fEndTime;}
		set{m_fEndTime = value;}
	}

	private float m_fRunTime;
	public float runTime
	{
		get{return m_fRunTime;}
		set{m_fRunTime = value;}
	}

	private Vector3 m_StartPos;
	public Vector3 startPos
	{
		get{return m_StartPos;}
		set{m_StartPos = value;}
	}

	private Vector3 m_EndPos;
	public Vector3 endPos
	{
		get{return m_EndPos;}
		set{m_EndPos = value;}
	}
	
	private Vector3 m_AddPos;
	public Vector3 addPos
	{
		get{return m_AddPos;}
		set{m_AddPos = value;}
	}

	private GetItemData m_GetItemData;
	public GetItemData getItemData
	{
		get{return m_GetItemData;}
		set{m_GetItemData = value;}
	}
	
	private State state;

	private float rndAngle;
	
	private Quaternion QuatRotatePos;
	private Quaternion QuatRotateEffect;

	private Vector3 movePos;

	static float goldRotateSpeed = 300f;

	private Vector3 goldGetPos;
	private Vector3 unitGetPos;
	
	private float waitTime = 0;

	/// <summary>
	/// Switches to Destroy first so Update stops touching itemObj, then destroys the item object,
	/// releases the icon and removes this object.
	/// </summary>
	public void ItemDestory()
	{
		set_State (State.Destroy);
		if (itemObj != null)
		{
			Destroy(itemObj);
		}
		m_ItemIcon.Release();

		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}

	public void set_ParticleScale(float _scale)
	{
		m_BoxEffect.set_Scale(_scale);
	}

	public void use_UI()
	{
		set_State (State.Destroy);
	}

	/// <summary>
	/// Two grades share each material: grade 5 gives index 5 / 2 = 2, and grades 0 and 1 both use
	/// m_GradeMat[0].
	/// </summary>
	public void set_Grade(int _grade)
	{
		SkinnedMeshRenderer renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		int itemIndex = _grade / 2;
		renderer.material = m_GradeMat[itemIndex];
		m_BoxEffect.set_Grade(_grade);
	}

	public void set_UIAni()
	{
		// The Animation is looked up lazily, because set_ItemDropPos may not have cached one.
		if (m_Ani == null)
		{
			m_Ani = GetComponentInChildren<Animation>();
		}
		
		m_Ani.Stop();
		m_Ani.Play(TextData.DropAni);
	}

	void set_State(State _state)
	{
		state = _state;
	}
	
	/// <summary>
	/// Returns early when already in MoveUI, so a second call cannot restart the flight from its
	/// current position.
	/// </summary>
	public void move_UIIcon(float _waitTime)
	{
		if (state == State.MoveUI)
		{
			return;
		}

		waitTime = 0;
		
		set_State (State.MoveUI);
		startPos = transform.position;
		runTime = 0f;
		// With endTime 1 and showTime 0.5, update_MoveUI holds for half a second and then travels
		// for half a second.
		endTime = 1f;

		// Gold keeps its 3D model, so the UI icon's position is mapped through the GUI camera's
		// viewport onto a main-camera world point at depth 120, and the coin flies in world space.
		if (this.getItemData.itemIconType == MoneyType.Gold)
		{
			Vector3 resVec = CameraManager.instance.GUICamera.WorldToViewportPoint(FreeCompanyManager_2.instance.freeCompanyUI.m_GetItemIcon.transform.position);
			resVec = CameraManager.instance.mainCamera.ViewportToWorldPoint(new Vector3(resVec.x, resVec.y, 120));

			movePos = resVec;
			Vector3 getNumUIPos = CameraManager.instance.GUICameraScreenToWorldPoint(CameraManager.instance.mainCameraWorldToScreenPoint(itemObj.transform.position));
			// The collected count pops up at the item's screen position, converted into GUI-camera
			// space.
			EffectManager.instance.showGetNumCount(getNumUIPos, (int)getItemData.itemCount);
		}
		else
		{
			// Other items swap the model for a UI icon, snap into GUI-camera space at their
			// current screen spot, and then move to the icon's GUI position.
			m_Model.SetActive(false);
			m_ItemIcon.gameObject.SetActive(true);
			m_ItemIcon.set_IconData(getItemData.itemIconType, getItemData.itemID);
			m_ItemIcon.set_HaveNum((int)getItemData.itemCount);

			itemObj.transform.localRotation = Quaternion.identity;

			Vector3 resVec = CameraManager.instance.GUICameraScreenToWorldPoint(CameraManager.instance.mainCameraWorldToScreenPoint(itemObj.transform.position));
			startPos = resVec;
			
			itemObj.transform.position = startPos;

			movePos = FreeCompanyManager_2.instance.freeCompanyUI.m_GetItemIcon.transform.position;
		}
	}
	
	private float showTime = 0.5f;
	/// <summary>
	/// While a wait is pending, this counts it down and does not move the item. On the frame the
	/// wait expires it sets up the same targets as move_UIIcon.
	/// </summary>
	void update_MoveUI()
	{
		if (waitTime > 0)
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0)
			{
				waitTime = 0;
				
				if (this.getItemData.itemIconType == MoneyType.Gold)
				{
					Vector3 resVec = CameraManager.instance.GUICamera.WorldToViewportPoint(FreeCompanyManager_2.instance.freeCompanyUI.m_GetItemIcon.transform.position);
					resVec = CameraManager.instance.mainCamera.ViewportToWorldPoint(new Vector3(resVec.x, resVec.y, 120));

					movePos = resVec;
					Vector3 getNumUIPos = CameraManager.instance.GUICameraScreenToWorldPoint(CameraManager.instance.mainCameraWorldToScreenPoint(itemObj.transform.position));
					EffectManager.instance.showGetNumCount(getNumUIPos, (int)getItemData.itemCount);
				}
				else
				{
					m_Model.SetActive(false);
					m_ItemIcon.gameObject.SetActive(true);
					m_ItemIcon.set_IconData(getItemData.itemIconType, getItemData.itemID);
					m_ItemIcon.set_HaveNum((int)getItemData.itemCount);
					
					itemObj.transform.localRotation = Quaternion.identity;
					
					Vector3 resVec = CameraManager.instance.GUICameraScreenToWorldPoint(CameraManager.instance.mainCameraWorldToScreenPoint(itemObj.transform.position));
					startPos = resVec;
					
					itemObj.transform.position = startPos;
					
					movePos = FreeCompanyManager_2.instance.freeCompanyUI.m_GetItemIcon.transform.position;
				}
			}

			return;
		}

		runTime += Time.deltaTime;
		
		// The item holds still for the first showTime seconds of the move.
		if (runTime < showTime)
		{
			return;
		}
		
		// t = (runTime - 0.5) / (1 - 0.5), so at runTime 0.75 the item is halfway. Vector3.Lerp
		// clamps t at 1, so the item then stays on movePos.
		transform.position = Vector3.Lerp(startPos, movePos, (runTime - showTime) / (endTime - showTime));
		// Arriving within 5 units counts as collected. The item manager takes the item, and
		// Destroy ends further updates.
		if (Vector3.Distance(transform.position, movePos) <= 5)
		{
			FreeCompanyManager_2.instance.itemManager.set_RemoveAndGetItem(this);
			set_State (State.Destroy);
		}
	}

	public void set_ItemDropPos(GameObject obj, Vector3 currentPos, Vector3 dropPos, float dropTime, Transform tr, GetItemData _itemData)
	{
		// Height is jittered by ±25%: a y of 8 becomes a value in the range 6 to 10.
		currentPos.y = Random.Range(currentPos.y - currentPos.y / 4, currentPos.y + currentPos.y / 4);
		dropPos.x = Random.Range(dropPos.x-7, dropPos.x+7);
		
		// addPos keeps the horizontal spawn offset, while startPos keeps only the height. The drop
		// path is computed around the origin and shifted by addPos every frame.
		addPos = new Vector3(currentPos.x, 0, currentPos.z);
		
		currentPos = new Vector3(0, currentPos.y, 0);
		
		getItemData = _itemData;
		
		endTime = dropTime;
		
		itemObj = obj;
		itemObj.transform.parent = tr;
		itemObj.transform.position = currentPos + addPos;
		
		startPos = currentPos;
		
		endPos = dropPos;
		
		set_State(State.Drop);

		Vector3 angleVec = CameraManager.instance.mainCamera.transform.rotation.eulerAngles;

		// The drop direction is a random yaw within the half-turn that starts at the main camera's
		// yaw.
		rndAngle = Random.Range (angleVec.y , angleVec.y + 180);

		m_Ani = obj.GetComponentInChildren<Animation>();
		
		// When the item carries an Animation, the drop animation plays and the drop lasts 0.5
		// seconds instead of dropTime.
		if (m_Ani != null) 
		{
			m_Ani.Play(TextData.DropAni);
			endTime = 0.5f;
		}

		// With int arguments Random.Range returns 30 to 44, which is the horizontal drop distance.
		float cnt = Random.Range(30, 45);
		
		QuatRotatePos = Quaternion.AngleAxis (rndAngle, Vector3.up);
		// Rotating (cnt, 0, 0) by rndAngle gives an end point cnt units from startPos at the same
		// height.
		endPos = QuatRotatePos * new Vector3 (cnt, 0, 0);
		endPos += startPos;
	}

	private float effectMaxScale = 1.05f;
	private float effectMinScale;
	private float effectOriScale = 1f;
	private int effectCurrentCount;
	/// <summary>
	/// After a drop, effectSliceTime = 0.5 / 5 = 0.1 s per slice and the step effectMinScale =
	/// (1.05 - 1) / 5 = 0.01.
	/// </summary>
	private int effectTotalCount = 5;

	private float effectSliceTime;
	private float effectTotalTime = 0.5f;

	Vector3 currentScale;
	Vector3 changeScale;

	// Update is called once per frame
	void Update ()
	{
		if (state == State.Destroy)
		{
			return;
		}

		// Gold spins at 300 degrees per second in every active state.
		if (getItemData.itemIconType == MoneyType.Gold)
		{
			itemObj.transform.Rotate(new Vector3(0, Time.deltaTime * goldRotateSpeed, 0));
		}

		if (state == State.Drop)
		{
			QuatRotatePos = Quaternion.AngleAxis (rndAngle, Vector3.up);
			
			runTime += Time.deltaTime;
			
			// runTime / endTime goes past 1 on the last frame, but Lerp clamps it, so the item
			// ends on endPos + addPos.
			itemObj.transform.position = Vector3.Lerp(startPos, endPos, runTime / endTime) + addPos;

			if (getItemData.itemIconType != MoneyType.Gold)
			{
				// Non-gold items ride 2.5 units higher than gold.
				itemObj.transform.position += new Vector3(0, 2.5f, 0);
			}
			
			// Enters the pulse with a fresh timer and the scale back at 1.
			if (runTime > endTime)
			{
				set_State(State.EndEffect);
				runTime = 0f;
				effectSliceTime = effectTotalTime/effectTotalCount;
				effectMinScale = (effectMaxScale - effectOriScale) / effectTotalCount;
				currentScale = new Vector3(effectOriScale, effectOriScale, effectOriScale);
			}
		}
		else if (state == State.EndEffect)
		{
			if (getItemData.itemIconType == MoneyType.Gold)
			{
				set_State(State.End);
				runTime = 0f;
			}
			else
			{
				if (effectCurrentCount < effectTotalCount)
				{
					runTime += Time.deltaTime;

					// Even slices stretch x and return y to 1, and odd slices do the opposite. The
					// peak shrinks each slice: 1.05, 1.04, 1.03 and so on. Lerping from the
					// already-moving currentScale eases it in.
					if (effectCurrentCount % 2 == 0)
					{
						currentScale.x = Mathf.Lerp(currentScale.x, effectMaxScale - effectMinScale * effectCurrentCount, runTime / effectSliceTime);
						currentScale.y = Mathf.Lerp(currentScale.y, effectOriScale, runTime / effectSliceTime);
					}
					else
					{
						currentScale.x = Mathf.Lerp(currentScale.x, effectOriScale, runTime / effectSliceTime);
						currentScale.y = Mathf.Lerp(currentScale.y, effectMaxScale - effectMinScale * effectCurrentCount, runTime / effectSliceTime);
					}
					itemObj.transform.localScale = currentScale;

					if (runTime >= effectSliceTime)
					{
						runTime = 0;
						effectCurrentCount++;
					}
				}
				else
				{
					// After five slices the scale is restored exactly to 1.
					set_State(State.End);
					runTime = 0;
					itemObj.transform.localScale = new Vector3(effectOriScale, effectOriScale, effectOriScale);
				}
			}
		}
		else if (state == State.End)
		{
			runTime += Time.deltaTime;
			// After three seconds the check runs every frame, and the item leaves only once the
			// state is battle or all-clear.
			if (runTime > 3f)
			{
				if(FreeCompanyManager_2.instance.freeCompanyState == FreeCompanyState.FreeCompanyBattle || FreeCompanyManager_2.instance.freeCompanyState == FreeCompanyState.AllClear)
				{
					runTime = 0f;
					move_UIIcon(0);
				}
			}
		}
		else if (state == State.MoveUI)
		{
			update_MoveUI();
		}
	}
}

/*
 * A level-selection button that shows a level image and, on tap, passes its index to the delegate
 * given to set_Init. A press that has moved 20 or more pixels horizontally is treated as a drag,
 * and its release is ignored.
 */
using UnityEngine;

public class SelectLevelBtn : MonoBehaviour
{
	public tk2dUIItem m_Btn;
	public tk2dTextMesh m_LevelText;
	public tk2dSprite m_LevelImg;

	int m_nIndex;
	Delegate_Int m_Del;

	void Start()
	{
		m_Btn.OnDown += Touch_Down;
		m_Btn.OnRelease	+= Touch_Release;
	}

	public void set_Init(int _index, Delegate_Int _del)
	{
		m_nIndex = _index;
		// The image name uses index 8 + _index, and its height depends on the index: 0 or 1 give
		// 112, 2 gives 120, 3 or 4 give 125, and any other index gives 124.
		int nIndex = 8 + _index;
		m_LevelImg.SetSprite(TextData.FormatText(TextData.Dungeon, nIndex));

		int nHeight = 0;
		switch(_index)
		{
			case 0 :
			case 1 : nHeight = 112; break;
			case 2 : nHeight = 120; break;
			case 3 :
			case 4 : nHeight = 125; break;
			default : nHeight = 124; break;
		}
		m_LevelImg.transform.localPosition = new Vector3(0f, nHeight, 0f);
		m_Del = _del;
	}

	bool bTouch;
	Vector3 touchStartPos;
	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		// Touch_Move is added on press and removed on release, so it runs only while this button
		// is held.
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}

	void Touch_Move()
	{
		if(bTouch)
		{
			float dis = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
			if(dis >= 20f)
			{
				bTouch = false;
			}
		}
	}

	void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if(bTouch && m_Del != null)
			m_Del(m_nIndex);
	}

}

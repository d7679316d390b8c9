using UnityEngine;

/// <summary>
/// Lays out active direct children in cells. Call Reposition after adding, removing or toggling
/// children.
/// </summary>
public class CustomGrid : MonoBehaviour {
	public enum ArrangementEnum
	{
		Horizontal = 0,
		Vertical,
	}

	public enum PivotEnum
	{
		LeftTop = 0,
		/// <summary>
		/// 중앙 상단을 기준으로 정렬한다.
		/// </summary>
		CenterTop,
		LeftCenter
	}

	public ArrangementEnum Arrangement;
	public PivotEnum Pivot;
	public float CellWidth;
	public float CellHeight;
	public int MaxLine; // 0보다 크면 라인수로 줄바꿈


	void Start () 
	{
	}

	/// <summary>
	/// Sets g and every descendant to the same active state, depth first.
	/// </summary>
	void DeactivateChildren (GameObject g, bool a) 
	{
		g.SetActive(a);

		foreach (Transform t in g.transform)
			DeactivateChildren(t.gameObject, a);
	}

	/// <summary>
	/// Recalculate the position of all elements within the scroll view.
	/// </summary>
	public void Reposition () 
	{
		// Counting active children first lets the centred pivots size the full row and the shorter
		// last row.
		int nChildCount = 0;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if(t.gameObject.activeSelf)
				++nChildCount;
		}

		Vector3 pos = Vector3.zero;

		int i2 = 0; // Item 수
		int nLineCnt = 0; // 라인 수
		float fDeltaWidth = 0.0f;
		if (Arrangement == ArrangementEnum.Horizontal)
		{
			/// Horizontal X Update
			if (CellWidth > 0.0f)
				fDeltaWidth = CellWidth / 2.0f;

			// pivot 값에 따라 cell 생성 기준 x 값을 설정해준다.
			float fStartX = 0.0f;
			float fLastLineStartX = 0.0f;

			if(Pivot == PivotEnum.CenterTop)
			{
				if(MaxLine > 0)
				{
					// For example, MaxLine 4 and CellWidth 100 give -150, so the columns sit at
					// -150, -50, 50 and 150.
					fStartX = -((MaxLine - 1) * fDeltaWidth);
					// For example, with 6 items the last row holds 2 and starts at -50.
					fLastLineStartX = -(((nChildCount - 1) % MaxLine) * fDeltaWidth);
				}
				else
				{
					fStartX = -((nChildCount - 1) * fDeltaWidth);
				}
			}
			else if(Pivot == PivotEnum.LeftTop)
			{
				fStartX = fDeltaWidth;
				fLastLineStartX = fStartX;
			}

			for (int i = 0; i < childCount; ++i)
			{
				Transform t = transform.GetChild(i);
				if(t.gameObject.activeSelf == false)
					continue;

				// Only z keeps its old value; x and y are always overwritten.
				pos = t.localPosition;

				// if문이 추가된 부분은 CenterTop의 경우 마지막 줄의 기준 x를 정확히 잡아주지 못해서 넣음
				// MaxLine 설정이 되지 않은 경우와 마지막 줄 이전에서만 if를 타지 않도록
				if(MaxLine > 0 && (i2 / MaxLine) >= (nChildCount / MaxLine))
				{
					pos.x = fLastLineStartX + (CellWidth * nLineCnt++);
				}
				else
				{
					pos.x = fStartX + (CellWidth * nLineCnt++);
				}

				// 줄바꿈 되기전에는
				if(i2 > 0 && MaxLine > 0)
				{
					pos.y = -((i2 / MaxLine) * CellHeight + (CellHeight / 2.0f));
				}
				else
				{
					pos.y = -(CellHeight / 2.0f);
				}
			
				t.localPosition = pos;

				++i2;
						
				// With MaxLine 0 this never matches, so all items stay on one line.
				if (nLineCnt == MaxLine)
					nLineCnt = 0;
			}
		}
		else if (Arrangement == ArrangementEnum.Vertical)
		{
			/// Vertical Y Update
			if (CellHeight > 0.0f)
				fDeltaWidth = CellHeight / 2.0f;

			// pivot 값에 따라 cell 생성 기준 y 값을 설정해준다.
			float fStartY = 0.0f;
			float fLastLineStartY = 0.0f;

			if(Pivot == PivotEnum.LeftCenter)
			{
				if(MaxLine > 0)
				{
					fStartY = -((MaxLine - 1) * fDeltaWidth);
					fLastLineStartY = -(((nChildCount - 1) % MaxLine) * fDeltaWidth);
				}
				else
				{
					fStartY = -((nChildCount - 1) * fDeltaWidth);
				}
			}
			else if(Pivot == PivotEnum.LeftTop)
			{
				fStartY = fDeltaWidth;
				fLastLineStartY = fStartY;
			}

			for (int i = 0; i < childCount; ++i)
			{
				Transform t = transform.GetChild(i);
				if(t.gameObject.activeSelf == false)
					continue;

				pos = t.localPosition;

				// MaxLine 설정이 되지 않은 경우와 마지막 줄 이전에서만 if를 타지 않도록
				if(MaxLine > 0 && (i2 / MaxLine) >= (nChildCount / MaxLine))
				{
					// Negated so later items go down. Under LeftCenter the column is centred on y
					// 0.
					pos.y = -(fLastLineStartY + (CellHeight * nLineCnt++));
				}
				else
				{
					pos.y = -(fStartY + (CellHeight * nLineCnt++));
				}

				// 줄바꿈 되기전에는
				if(i2 > 0 && MaxLine > 0)
				{
					pos.x = (i2 / MaxLine) * CellWidth;
				}
				else
				{
					pos.x = 0.0f;
				}
			
				t.localPosition = pos;

				++i2;
				
				if (nLineCnt == MaxLine)
					nLineCnt = 0;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small uGUI control framework that ItemIcon, Popup, itemSellCtrl, MatListSlot_Image,
/// InGame_SkillIcon, Leader, UserData and LogInMgr build on (they import it as PROTOCOL).
/// </summary>
namespace PROTOCOL
{
	public delegate void CtrlClickDel(BaseCtrl _ctrl);

	/// <summary>
	/// Show/hide shorthands for any control.
	/// </summary>
	public static class CtrlExtension
	{
		public static void On(this Component _com)
		{
			_com.gameObject.SetActive(true);
		}

		public static void Off(this Component _com)
		{
			_com.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Base of a control: one icon image with its button, rank and check marks. Init returns
	/// false when the control cannot be set up; OnImageClicked returns true when it handled the
	/// click.
	/// </summary>
	public class BaseCtrl : MonoBehaviour
	{
		public Image icon;
		public int idx;
		public GameObject IconBtn;
		public Image checkMarkImg;
		public Image[] rank;
		public CtrlClickDel onClickDel;

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool OnImageClicked(GameObject _image)
		{
			if (_image == IconBtn && onClickDel != null)
			{
				onClickDel(this);
				return true;
			}
			return false;
		}

		public virtual void OnEventEnd(object _handle)
		{
		}

		public void ResetUI()
		{
			onUiReset();
		}

		/// <summary>
		/// Back to the unselected look: the check mark hides.
		/// </summary>
		protected virtual void onUiReset()
		{
			if (checkMarkImg != null)
				checkMarkImg.Off();
		}
	}

	/// <summary>
	/// A control kept in a sorted list.
	/// </summary>
	public class BaseSortCtrl : BaseCtrl
	{
	}

	/// <summary>
	/// A control that fills one slot of a grid.
	/// </summary>
	public class BaseSlotCtrl : BaseCtrl
	{
	}

	/// <summary>
	/// An equipment icon: the item's sprite with its grade.
	/// </summary>
	public class Equip_Image : Image
	{
		public int tableID;
		public int grade;

		public void Init(int _tableID, int _grade, GameObject _btn, int _flag)
		{
			tableID = _tableID;
			grade = _grade;
			sprite = Resources.Load<Sprite>(TextData.EquipPathFormat + "/" + _tableID);
			if (_btn != null)
				_btn.SetActive(true);
		}
	}

	/// <summary>
	/// Sprite loader of the control framework.
	/// </summary>
	public class UpSprData
	{
		public static readonly UpSprData ins = new UpSprData();

		/// <summary>
		/// Puts the icon of skill _idx on _image; _bGray greys it out.
		/// </summary>
		public void LoadSkillIcon_P(int _idx, bool _bGray, Image _image)
		{
			_image.sprite = Resources.Load<Sprite>(string.Format(TextData.SkillPathFormat, _idx));
			_image.color = _bGray ? Color.gray : Color.white;
		}
	}

	public static class ResMgr
	{
		public static void Log(string _msg)
		{
			Debug.Log(_msg);
		}
	}

	/// <summary>
	/// Shared data ids of the framework.
	/// </summary>
	public static class UD
	{
		/// <summary>
		/// Content (skill) ids; InGameSkillIcon lists the ones not usable yet.
		/// </summary>
		public enum ContentsName
		{
		}
	}

	/// <summary>
	/// One per scene: the first instance found, or a new object carrying T.
	/// </summary>
	public class UI_SingleTone<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T s_instance;

		public static T instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
					if (s_instance == null)
						s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_instance;
			}
		}
	}

	/// <summary>
	/// A guest account stored on the device.
	/// </summary>
	public class GuestData
	{
		public string id;
		public string password;
	}
}

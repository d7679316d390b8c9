/*
 * Shows the name tag and chat bubble above a lobby unit. SetUI binds the data, hides the bubble
 * and writes the name. SetChatText shows shortened text for 5 seconds in a bubble sized to the
 * text. Update counts that timer down and holds the tag at a fixed 320 degree X tilt.
 */
using UnityEngine;

public class LobbyUnitChat : MonoBehaviour
{
	public TextMesh Nick_Text;
	public TextMesh NickShadow_Text;
	public tk2dSlicedSprite Chat_BackImg;
	public TextMesh Chat_Text;
	private LobbyUnitData data;
	private float ChatTimer;
	private int SetLv;
	private string SetNickData = string.Empty;
	private void Start()
	{
	}
	private void Update()
	{
		base.transform.eulerAngles = new Vector3(320f, 0f, 0f);
		if (this.ChatTimer > 0f)
		{
			this.ChatTimer -= Time.deltaTime;
			if (this.ChatTimer <= 0f)
			{
				this.ChatTimer = 0f;
				this.Chat_BackImg.gameObject.SetActive(false);
			}
		}
	}
	public void SetNickName()
	{
		// The label is rebuilt only when the level or nickname differs from the last one written.
		if (this.SetLv == this.data.playerLv && this.SetNickData == this.data.NickName)
		{
			return;
		}
		this.SetNickData = this.data.NickName;
		this.SetLv = this.data.playerLv;
		string text = string.Format("<color=#489CFF><size=18>Lv{0}.</size><size=24>{1}</size></color>", this.data.playerLv, this.data.NickName);
		this.Nick_Text.text = text;
		this.NickShadow_Text.text = string.Format("<size=18>Lv{0}.</size><size=24>{1}</size>", this.data.playerLv, this.data.NickName);
	}
	public void SetUI(LobbyUnitData _data)
	{
		this.data = _data;
		this.Chat_BackImg.gameObject.SetActive(false);
		this.SetNickName();
	}
	public void SetChatText(string _text)
	{
		_text = LobbyUnitChat.GetShortString(_text, 15.0, string.Empty);
		this.Chat_BackImg.gameObject.SetActive(true);
		this.Chat_Text.text = _text;
		this.ChatTimer = 5f;
		// Bubble width is the rendered text width times 5 plus 30, at least 100, and the text is
		// shifted to x = 10 minus that width. A text width of 20 gives 130 and x = -120.
		float x = this.Chat_Text.renderer.bounds.size.x;
		float num = x * 5f + 30f;
		if (num < 100f)
		{
			num = 100f;
		}
		Transform transform = this.Chat_Text.transform;
		Debug.Log("_rendersize :  " + num);
		transform.localPosition = new Vector3(10f - num, transform.localPosition.y, transform.localPosition.z);
		this.Chat_BackImg.dimensions = new Vector2(num, 50f);
	}
	public static string GetShortString(string src, double toLength, string suffixStr)
	{
		double num = 0.0;
		string text = src;
		int i = 0;
		int length = text.Length;
		while (i < length)
		{
			char c = text[i];
			num += ((char.GetUnicodeCategory(c).ToString() == "OtherLetter") ? 1.85 : 1.0);
			if (num > toLength)
			{
				suffixStr = "...";
				break;
			}
			i++;
		}
		return text.Substring(0, i) + suffixStr;
	}
}

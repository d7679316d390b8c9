/*
 * Runs a scrolling notice ticker fed from the server. GetNoticeList posts a request, and a
 * successful reply queues notice texts and matching draw-log messages, then starts the ticker.
 * Update shows the next queued message every 8 seconds, starting at x = 300 and sliding it left,
 * and hides the ticker once the queue is empty. m_IDXSaveDic remembers log IDs already queued, so
 * later fetches do not repeat them.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeUIControl : MonoBehaviour
{
	public GameObject m_NoticeObj;
	public TextLabel m_NoticeText;
	private bool m_bAddNotice;
	private Queue<string> m_NoticeQueue = new Queue<string>();
	private Dictionary<int, bool> m_IDXSaveDic = new Dictionary<int, bool>();
	private bool bMoveTextFlg;
	private float fRunTime;
	private Vector3 m_noticePos = Vector3.zero;
	private PacketForm m_pForm;
	private string m_sURL;
	private Dictionary<string, object> m_reciveDic;
	private void Update()
	{
		this.fRunTime += Time.deltaTime;
		// A new message appears only after 8 seconds and while the ticker is running.
		// GetNoticeListReceive sets the time to 8 so the first one shows at once.
		if (this.fRunTime >= 8f && this.bMoveTextFlg)
		{
			if (this.m_NoticeQueue.Count > 0)
			{
				this.m_NoticeObj.SetActive(true);
				this.m_NoticeText.text = this.m_NoticeQueue.Dequeue();
				this.fRunTime = 0f;
				this.m_NoticeText.transform.localPosition = new Vector3(300f, 0f, -10f);
			}
			else
			{
				this.m_NoticeObj.SetActive(false);
				this.bMoveTextFlg = false;
			}
		}
		if (this.m_NoticeText.gameObject.activeSelf)
		{
			// The per-frame step moves the text 600 plus its width in 8 seconds. A width of 200
			// gives 100 units per second.
			this.m_noticePos.x = (600f + this.m_NoticeText.GetWidthSize()) * Time.deltaTime / 8f;
			this.m_NoticeText.transform.localPosition = this.m_NoticeText.transform.localPosition - this.m_noticePos;
		}
	}
	public void GetNoticeList()
	{
		this.m_bAddNotice = true;
		// The form and URL are built on the first call and reused afterwards.
		if (this.m_pForm == null)
		{
			this.m_pForm = new PacketForm(true);
			this.m_pForm.MakeJsonData();
			this.m_sURL = URLData.getURL(NetRequest.DrawItemNotice);
		}
		base.StartCoroutine(this.SendDrawItemNotice());
	}
	private IEnumerator SendDrawItemNotice()
	{
		WWW www = new WWW(this.m_sURL, this.m_pForm.form());
		yield return www;
		// A network error, an error-code key, a missing data block or a nonzero result code all
		// drop the reply without changing the queue.
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			this.m_reciveDic = (Json.Deserialize(www.text) as Dictionary<string, object>);
			if (this.m_reciveDic != null && !this.m_reciveDic.ContainsKey(URLData.getKey(NetJsonKey.ErrCode)) && this.m_reciveDic.ContainsKey(URLData.getKey(NetJsonKey.Data)))
			{
				Dictionary<string, object> dictionary = (Dictionary<string, object>)this.m_reciveDic[URLData.getKey(NetJsonKey.Data)];
				if (dictionary.ContainsKey(JsonKey.ResultCode))
				{
					int resultCode = JsonDecode.toInt(JsonKey.ResultCode, dictionary);
					if (resultCode == 0)
					{
						this.GetNoticeListReceive(dictionary);
					}
				}
			}
		}
		this.m_reciveDic = null;
		www.Dispose();
		www = null;
		yield break;
	}
	private void GetNoticeListReceive(Dictionary<string, object> data)
	{
		if (data == null || data.Count == 0)
		{
			return;
		}
		// The notice list is added only while m_bAddNotice is set, but the log list is always
		// processed.
		if (this.m_bAddNotice)
		{
			List<object> notices = JsonDecode.toList(JsonKey.NoticeLst, data);
			for (int i = 0; i < notices.Count; i++)
			{
				List<object> notice = (List<object>)notices[i];
				this.m_NoticeQueue.Enqueue(Convert.ToString(notice[1]));
			}
		}
		List<object> logs = JsonDecode.toList(JsonKey.Log, data);
		for (int j = 0; j < logs.Count; j++)
		{
			List<object> log = (List<object>)logs[j];
			int key = Convert.ToInt32(log[0]);
			// Log element 0 is the duplicate key. Only entries whose element 2 equals 27 are
			// queued, each ID once.
			if (!this.m_IDXSaveDic.ContainsKey(key) && Convert.ToInt32(log[2]) == 27)
			{
				this.m_IDXSaveDic.Add(key, true);
				this.m_NoticeQueue.Enqueue(this.MakeNoticeText(log));
			}
		}
		this.fRunTime = 8f;
		this.bMoveTextFlg = true;
	}
	private string MakeNoticeText(List<object> data)
	{
		string playerText = Convert.ToString(data[1]);
		string name = TableDataManager.instance.get_UnitTable(Convert.ToInt32(data[3])).name;
		string valueText = Convert.ToString(data[4]);
		return string.Format(TextData.GachaUIText[3], TextData.UI_Orange(playerText), TextData.UI_Orange(name), TextData.UI_Orange(string.Format(TextData.StatInfoText[7], valueText, TextData.UnitUIText[2])));
	}
	/// <summary>
	/// The request yields before any reply arrives, so the flag is already false by then. Only new
	/// log messages are queued, not the notice list.
	/// </summary>
	public void DrawMyUnitNotice()
	{
		this.m_NoticeQueue.Clear();
		this.GetNoticeList();
		this.m_bAddNotice = false;
	}
}

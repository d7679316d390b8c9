/*
 * Drives one character wandering the lobby. Init finds the nav agent and Animation in its
 * children, loops the run and idle clips, tunes the agent and spawns a name tag. Move starts a run
 * toward a point. Update then checks each frame whether the run has ended, and on arrival it saves
 * the position, stops the agent and idles. Movement and arrival checks happen only on map 1.
 * AiUnitProcess holds a timer-based loop that alternates random moves and random clips.
 */
using System;
using UnityEngine;

public class LobbyUnit : MonoBehaviour
{
	private const bool AutoMoveUnit = true;
	private NavMeshAgent nav;
	private AniState anistate = AniState.IDLE;
	private Animation ani;
	public LobbyUnitData unitdata;
	private Transform NickTrans;
	public int AssetIdx;
	public LobbyUnitChat unitUi;
	private Vector3 StartPosition = Vector3.zero;
	private Vector3 MovePosition = Vector3.zero;
	public float NextDelayTimer;
	private void Start()
	{
	}
	private void Update()
	{
		this.Check_AniState();
	}
	public void Init(LobbyUnitData _unit)
	{
		this.unitdata = _unit;
		this.AssetIdx = this.unitdata.AssetIdx;
		this.nav = base.gameObject.GetComponentInChildren<NavMeshAgent>();
		this.ani = base.gameObject.GetComponentInChildren<Animation>();
		this.anistate = AniState.IDLE;
		if (this.ani != null)
		{
			AniState[] array = new AniState[]
			{
				AniState.RUN,
				AniState.IDLE
			};
			for (int i = 0; i < array.Length; i++)
			{
				// Only clips that exist get Loop wrap. A missing run or idle clip is skipped here.
				if (this.ani[TextData.Unit_AniName[(int)array[i]]] != null)
				{
					this.ani[TextData.Unit_AniName[(int)array[i]]].wrapMode = WrapMode.Loop;
				}
			}
		}
		this.nav.enabled = true;
		// The large acceleration and angular speed make the agent reach full speed and face its
		// path almost at once.
		this.nav.speed = 30f;
		this.nav.acceleration = 1000f;
		this.nav.angularSpeed = 1000f;
		// The name tag comes from Resources, is parented to this unit 3.54 units above its origin,
		// and receives the same unit data.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/LobbyUI/UnitUserName")) as GameObject;
		this.NickTrans = gameObject.transform;
		this.NickTrans.parent = base.transform;
		this.NickTrans.localPosition = new Vector3(0f, 3.54f, 0f);
		this.unitUi = gameObject.GetComponentInChildren<LobbyUnitChat>();
		this.unitUi.SetUI(_unit);
	}
	public void RefreshUnit()
	{
		if (this.unitUi != null)
		{
			this.unitUi.SetNickName();
		}
	}
	public void Move(Vector3 _pos)
	{
		// Off map 1 the call is ignored and the state stays as it was.
		if (CastleManager.instance.nowMapID != 1)
		{
			return;
		}
		this.PlayAni(AniState.RUN);
		this.nav.enabled = true;
		// Stopping before SetDestination drops any path left over from an earlier move.
		this.nav.Stop(true);
		this.nav.SetDestination(_pos);
		this.StartPosition = base.transform.position;
		this.MovePosition = _pos;
	}
	public void Stop()
	{
		if (this.nav.enabled)
		{
			this.nav.Stop(true);
			this.nav.enabled = false;
		}
	}
	/// <summary>
	/// The clip name comes from TextData.Unit_AniName indexed by the state. With no Animation
	/// component, or with the clip missing, anistate is left unchanged, so Check_AniState keeps
	/// acting on the old state.
	/// </summary>
	private void PlayAni(AniState _anistate)
	{
		string text = TextData.Unit_AniName[(int)_anistate];
		if (this.ani == null)
		{
			return;
		}
		if (this.ani[text] == null)
		{
			Debug.Log("ERROR IS NULL _anistate : " + _anistate);
			return;
		}
		this.ani.CrossFade(text);
		this.anistate = _anistate;
	}
	private void Check_AniState()
	{
		AniState aniState = this.anistate;
		if (aniState == AniState.RUN)
		{
			this.Check_UpdateRun();
			return;
		}
	}
	public void ReAtive()
	{
	}
	private void Check_UpdateRun()
	{
		if (CastleManager.instance.nowMapID != 1)
		{
			return;
		}
		bool flag = false;
		// While the unit is far away, straight-line distance is used. Within 5 units the agent's
		// remainingDistance takes over, and arrival is declared only when that reaches 0 or below.
		// At 12 units the distance stays 12 and the run continues.
		float num = Vector3.Distance(this.nav.destination, base.transform.position);
		if (num < 5f)
		{
			num = this.nav.remainingDistance;
		}
		if (num <= 0f && !flag)
		{
			flag = true;
		}
		if (flag)
		{
			// The arrival point is written back into the shared unit data as its start position.
			this.unitdata.startPos = base.transform.position;
			this.Stop();
			this.PlayAni(AniState.IDLE);
		}
	}
	private void AiUnitProcess()
	{
		// While NextDelayTimer is positive it counts down, and on expiry it forces idle and stops
		// the agent. At zero an idle unit sets a 3-second timer and, with 50% odds, either moves
		// to a random point or plays one of five clips. Any state other than Move waits for its
		// clip to finish, then idles with a 0.5 to 2 second delay.
		if (this.NextDelayTimer > 0f)
		{
			this.NextDelayTimer -= Time.deltaTime;
			if (this.NextDelayTimer <= 0f)
			{
				this.NextDelayTimer = 0f;
				this.PlayAni(AniState.IDLE);
				this.Stop();
			}
		}
		else
		{
			switch (this.anistate)
			{
			case AniState.IDLE:
				this.NextDelayTimer = 3f;
				if (UnityEngine.Random.Range(0, 100) < 50)
				{
					this.Move(this.Get_RandPos());
				}
				else
				{
					AniState[] array = new AniState[]
					{
						AniState.End,
						AniState.MainSkill,
						AniState.WIN,
						AniState.SPAWN,
						AniState.Revival
					};
					int num = UnityEngine.Random.Range(0, array.Length);
					this.PlayAni(array[num]);
				}
				break;
			case AniState.Move:
				break;
			default:
				if (!this.ani.isPlaying)
				{
					this.NextDelayTimer = UnityEngine.Random.Range(0.5f, 2f);
					this.PlayAni(AniState.IDLE);
				}
				break;
			}
		}
	}
	private Vector3 Get_RandPos()
	{
		// x lies in -80..80, z in 24..105, and y is fixed at -300.
		return new Vector3(UnityEngine.Random.Range(-80f, 80f), -300f, UnityEngine.Random.Range(24f, 105f));
	}
}

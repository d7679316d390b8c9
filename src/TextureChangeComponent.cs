/*
 * Keeps one remaining time per texture-changing command and shows the texture of the
 * highest-priority command still held. add_Cmd and the timers in Update feed remove_Cmd, which
 * refreshes the texture; once no command is left, it marks the component ended and asks the
 * controller to remove it. refresh_Texture reloads only when the winning command changes, and
 * falls back to the team's base texture when none of the four shown kinds is held.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// States shown by a changed unit texture: Zhonya (gold, untouchable), Petrifying (stone),
/// Overheating, the monster-select highlight and the boss shield. Each runs for its time; when
/// the last one ends the unit gets its own texture back.
/// </summary>
public class TextureChangeComponent : ComponentBase
{
	/// <summary>
	/// Remaining seconds per command. A key's presence is what the Zhonya and Petrifying checks and
	/// the texture priority look at.
	/// </summary>
	Dictionary<SkillCommandType, float> m_CmdTime = new Dictionary<SkillCommandType, float>();
	/// <summary>
	/// Reused buffer of commands that ran out this frame; they are removed only after every timer
	/// has been stepped.
	/// </summary>
	List<SkillCommandType> m_EndList = new List<SkillCommandType>();
	SkillCommandType m_ShowCmd = SkillCommandType.none;

	public bool isZhonyaState { get { return m_CmdTime.ContainsKey(SkillCommandType.Zhonya); } }
	public bool isPetrifyingState { get { return m_CmdTime.ContainsKey(SkillCommandType.Petrifying); } }

	public TextureChangeComponent(ComponentController control, SkillCommandType _cmdType, float _time, float _value) : base(control)
	{
		init();
		add_Cmd(_cmdType, _time, _value);
	}

	public override void init()
	{
		comType = ComponentType.TextureChangeComponent;
		m_State = CompState.Run;
	}

	public void add_Cmd(SkillCommandType _cmdType, float _time, float _value)
	{
		float _old;
		// A repeat command only extends the time and never shortens it: holding 3 s and adding 2 s
		// keeps 3 s, while adding 5 s sets 5 s.
		if (!m_CmdTime.TryGetValue(_cmdType, out _old) || _old < _time)
			m_CmdTime[_cmdType] = _time;
		if (_cmdType == SkillCommandType.Zhonya)
			controller.set_AIState(AIState.Zhonya);
		else if (_cmdType == SkillCommandType.Petrifying)
			controller.set_AIState(AIState.Petrifying);
		refresh_Texture();
	}

	void remove_Cmd(SkillCommandType _cmdType)
	{
		if (!m_CmdTime.Remove(_cmdType))
			return;
		refresh_Texture();
		if (m_CmdTime.Count == 0)
			set_Destroy();
	}

	public void removeBossShield() { remove_Cmd(SkillCommandType.BossShield); }
	public void releaseMonSelect() { remove_Cmd(SkillCommandType.MonSelect); }

	public void checkRemoveOverheating(bool _bDispell)
	{
		if (_bDispell)
			remove_Cmd(SkillCommandType.Overheating);
	}

	static string texturePath(SkillCommandType _cmd)
	{
		switch (_cmd)
		{
			case SkillCommandType.Zhonya: return TextData.UnitTexZhonyaName;
			case SkillCommandType.Petrifying: return TextData.UnitMatRockName;
			case SkillCommandType.MonSelect: return TextData.UnitTexMonSelName;
			case SkillCommandType.Overheating: return TextData.UnitTexRageName;
			// BossShield and none have no texture here, so refresh_Texture falls back to the
			// unit's base texture for them.
			default: return null;
		}
	}

	/// <summary>Zhonya wins over Petrifying, then Overheating, then the select highlight.</summary>
	void refresh_Texture()
	{
		SkillCommandType _show = SkillCommandType.none;
		SkillCommandType[] _order = { SkillCommandType.Zhonya, SkillCommandType.Petrifying, SkillCommandType.Overheating, SkillCommandType.MonSelect };
		for (int i = 0; i < _order.Length; i++)
		{
			if (m_CmdTime.ContainsKey(_order[i]))
			{
				_show = _order[i];
				break;
			}
		}
		// Skips the reload when the shown command is unchanged, for example when Overheating is
		// added while Zhonya is shown.
		if (_show == m_ShowCmd)
			return;
		m_ShowCmd = _show;
		string _path = texturePath(_show);
		if (_path == null)
			_path = controller.get_TeamType() == TeamType.Hero ? TextData.UnitTexBaseName : TextData.UnitTexMonsterName;
		Texture _texture = Resources.Load(_path) as Texture;
		if (_texture != null && controller.get_Obj() != null)
			UtilMain.ChangeMaterialTexture(controller.get_Obj(), TextData.UnitTexChangeName, _texture);
	}

	public override void pauseUnit(bool isPause)
	{
		if (isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}

	public override void Update()
	{
		if (m_State != CompState.Run)
			return;
		m_EndList.Clear();
		// Keys are copied first so the loop can write the new times back into the dictionary while
		// walking them.
		List<SkillCommandType> _keys = new List<SkillCommandType>(m_CmdTime.Keys);
		for (int i = 0; i < _keys.Count; i++)
		{
			float _time = m_CmdTime[_keys[i]] - Time.deltaTime;
			m_CmdTime[_keys[i]] = _time;
			if (_time <= 0f)
				m_EndList.Add(_keys[i]);
		}
		for (int i = 0; i < m_EndList.Count; i++)
			remove_Cmd(m_EndList[i]);
	}

	void set_Destroy()
	{
		if (m_State == CompState.End)
			return;
		m_State = CompState.End;
		controller.remove_ComponentInGame(ComponentType.TextureChangeComponent);
	}

	public override void InitRound()
	{
		// A new round drops only the selection highlight; the timed states carry on.
		remove_Cmd(SkillCommandType.MonSelect);
	}

	public override void cleanUnit()
	{
		m_CmdTime.Clear();
		refresh_Texture();
		set_Destroy();
	}

	public override void destroy()
	{
		m_CmdTime.Clear();
		m_State = CompState.End;
	}
}

using UnityEngine;


/// <summary>
/// _param is untyped; each caller decides what it passes and the handler must cast to match.
/// </summary>
public delegate void PopupResultDelegate(PopResult _result, object _param);

/// <summary>
/// The checker replies through the given PopupTextCheckReturn instead of a return value, so the
/// answer may come later.
/// </summary>
public delegate void PopupTextCheckDelegate(string _text, PopupTextCheckReturn _result);

public delegate void PopupTextCheckReturn(bool _check);

/// <summary>
/// Flags values can be combined with |; 0x01 is unused, so bits start at 0x02.
/// </summary>
[System.Flags]
public enum PopupType
{
	None = 0x00, //이걸 쓰실 경우는 none으로 쓰셔서 타입 쓰지마세용
	Notice = 0x02, //알림 팝업 OK 단추만
	Choise = 0x04, //선택 팝업 Yes나 No 단추
	ImageTitle = 0x08, //팝업 이미지에 테스트를 보여주는 팝업 화면
	PointShow = 0x10, //보유한 코린 또는 다이아 보여주기
	GetPointShow = 0x20,
	TopBGShow = 0x40, //특정 팝업의 보더를 올려줄 때 
}

/// <summary>
/// Max follows the real results and can bound arrays indexed by result.
/// </summary>
public enum PopResult
{
	OK,
	Yes,
	No,
	// The popup was closed without an answer.
	Close,
	Max,
}



/// <summary>
/// Names where a unit or effect is placed relative to the two teams.
/// </summary>
public enum PosType
{
    MyPos,              //내 팀 전방배치
    TargetPos,          //적 팀 전방배치
    BipadChildren,      //양 팀 가운데
    TargetFront,        //보스레이드 타겟 결정시
    WorldBoss,          //월드보스
    TargetCenter,       //적 가운데 배치
    TargetCenterBipadChildren,      //적 중앙배치
}

using UnityEngine;


/// <summary>
/// NONE takes 0, so a room with no state set reads as NONE.
/// </summary>
public enum RoomState
{
    NONE,

    GAME_RECRUIT,   //길드전 , 자유대전 , 차원의 균열 , 공성전
    SECRET_ROOM,    //자유대전 초대
    LOAD_WAIT,
    GAME_PLAY,
    GAME_END,
    // Asking the server for the room state.
    CheckRoomState,
}

using UnityEngine;

/// <summary>
/// The ref lets the callback hand back or swap the created object.
/// </summary>
public delegate bool BundleLoadCallback(ref GameObject kCreateObject);


public interface IActorAvoider
{
	float avoidanceDistance { get; set; }
	float avoidanceAngle { get; set; }
	
	float avoidanceStrength { get; set; }
	float avoidancePower { get; set; }
	float persistance { get; set; }
	
	Transform transform { get; }
	Obstacle ownObstacle { get; }
}

public enum ObstacleType {
	Point, 
	Line, 
	Sphere
}

/// <summary>
/// None sits last, so adding a mode before it changes None's value.
/// </summary>
public enum CameraType {
	JustAngle,
	Follow,
	Follow2,
	KeyboardMove,
	Follow3,

	None
};

/// <summary>
/// Unlisted values count up from 0, e.g. STATE_PATH_MOVE is 5.
/// </summary>
public enum PROPSTATE
{
    STATE_NONE = 0,
    STATE_IDLE,
    STATE_SPAWN,
    STATE_PLAY,
    STATE_WANDER,
    STATE_PATH_MOVE,
};

/// <summary>
/// GameMode_Setup is 3, following the two AR worlds.
/// </summary>
public enum GameMode
{
    GameMode_None = 0,
    GameMode_ARWorld_1 ,
    GameMode_ARWorld_2,

    GameMode_Setup,
};

public enum OffMeshLinkMoveMethod {
	Teleport,
	NormalSpeed,
	Parabola,
	Curve
}

public enum ColorValues {
	R,
	G,
	B,
	A,
	Hue,
	Saturation,
	Value
}

/// <summary>
/// Values are explicit, so saved or serialized numbers stay valid when order changes.
/// </summary>
public enum FadeInOutStatus
{
	In = 0,
	Out = 1,
	InOut = 2,
	In_OutAfterCollision = 3,
	InAfterCollision = 4,
	OutAfterCollision = 5,
	InOutAfterCollision = 6,
}

public delegate void RecvCallbackFun(string strPacket);

public delegate void RecvFailCallbackFun(string strPacket, int iTryCount, int iMaxTryCount);

// NOTHING must stay 0: a finished state whose next state is left at default pushes nothing.
public enum eActorAnimationState
{
	ACTOR_ANISTATE_NOTHING = 0,
	ACTOR_ANISTATE_IDLE,
	ACTOR_ANISTATE_LOCOMOTION,
	ACTOR_ANISTATE_CEREMONY,
	ACTOR_ANISTATE_DRAG,
	ACTOR_ANISTATE_SPAWN,
	ACTOR_ANISTATE_LIE,
	ACTOR_ANISTATE_SIT,
	ACTOR_ANISTATE_JUSTSIT,
	ACTOR_ANISTATE_FLOATING,
	ACTOR_ANISTATE_DANCE,
	ACTOR_ANISTATE_ANGRY,
	ACTOR_ANISTATE_HAPPY,
	ACTOR_ANISTATE_LOVE,
}

// NONE must stay 0: motion value 0 means no motion is playing.
public enum eActorAnimationDefine
{
	ACTOR_ANI_NONE = 0,
	ACTOR_ANI_SPAWN,
	ACTOR_ANI_IDLE,
	ACTOR_ANI_WALK,
	ACTOR_ANI_IDLE_1,
	ACTOR_ANI_IDLE_2,
	ACTOR_ANI_DRAG,
	ACTOR_ANI_SIT,
	ACTOR_ANI_LIE,
	ACTOR_ANI_LIE_IDLE,
	ACTOR_ANI_SIT_IDLE,
	ACTOR_ANI_FLOATING,
	ACTOR_ANI_SWIM,
	ACTOR_ANI_DANCE,
	ACTOR_ANI_ANGRY,
	ACTOR_ANI_LOVE,
	ACTOR_ANI_HAPPY,
}

public enum eActorPropAnimationState
{
	ACTORPROP_ANISTATE_NOTHING = 0,
	ACTORPROP_ANISTATE_IDLE,
	ACTORPROP_ANISTATE_SPAWN,
	ACTORPROP_ANISTATE_PLAY,
	ACTORPROP_ANISTATE_PLAYSTEP,
	ACTORPROP_ANISTATE_PLAYSTARTEND,
	ACTORPROP_ANISTATE_OPEN,
	ACTORPROP_ANISTATE_CLOSE,
}

public enum eActorPropAnimationDefine
{
	ACTORPROP_ANI_NONE = 0,
	ACTORPROP_ANI_PLAY,
	ACTORPROP_ANI_START,
	ACTORPROP_ANI_LOOP,
	ACTORPROP_ANI_END,
	ACTORPROP_ANI_SPAWN,
	ACTORPROP_ANI_IDLE,
	ACTORPROP_ANI_OPEN,
	ACTORPROP_ANI_CLOSE,
}

// Names are the Actor coroutine names started by PlayState; STATE_NOTHING has none.
public enum UNITSTATE
{
	STATE_NOTHING = 0,
	STATE_IDLE,
	STATE_IDLE_PLAYING,
	STATE_IDLE_JUST_PLAYING,
	STATE_WANDER,
	STATE_TARGETPOS,
	STATE_PATH_MOVE,
	STATE_DRAG,
	STATE_ONPROP,
	STATE_PLAYSLIDE,
	STATE_SPAWN,
}

// Values are the "type" numbers written to the unit save files.
public enum UNIT_BASE_TYPE
{
	UNIT_ACTOR = 1,
	UNIT_PROP = 2,
}

// Social_None (0) means the server login goes without a social sign-in.
public enum eSocialDefine
{
	Social_None = 0,
	Social_Google,
	Social_Apple,
}

public enum eMainMenuCardType
{
	ECT_FREE = 0,
}

// Names match SystemLanguage names; values are bit indices into the server language and voice masks.
public enum eVoiceLocation
{
	English = 0,
	Korean = 1,
}

public enum ePopupType
{
	Popup_None = 0,
	Popup_OK,
	Popup_Yesno,
}

// Values are Actor.ActorIndex.
public enum ACTORINDEX
{
	A_POROROW = 0,
	A_PATTY,
	A_CROW,
	A_EDDY,
	A_ROOPY,
	A_POBY,
}

// Same characters and order as ACTORINDEX.
public enum CODE_ACTOR_INDEX
{
	ACTOR_BRADEVIO = 0,
	ACTOR_PETTY,
	ACTOR_CRONG,
	ACTOR_EDDY,
	ACTOR_LOOPY,
	ACTOR_POBY,
}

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

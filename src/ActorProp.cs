using UnityEngine;

public enum ActorPropType
{
    Prop_Moveable = 0,	//움직이거니 스스로 움직이는 것들
    Prop_Attach = 1,
    Prop_Physics = 2,	//충돌최적화를 위해 prop 계산용
};

public enum ActorPropKind
{
    Prop_Normal = 0,    //평상시 객체
    Prop_Sit = 1,
    Prop_Lie = 2,
    Prop_Floaing = 3,
    Prop_Dance = 4,
    Prop_Angry = 5,
    Prop_Love = 6,
    Prop_Happy = 7,
};

public enum ActorPropAniType
{
	Prop_Ani_Play = 0,
	Prop_Ani_PlayStep = 1,
	Prop_Ani_PlayStartEnd = 2,
};

/// <summary>
/// Values are given explicitly, so new kinds should take new numbers rather than shift old ones.
/// </summary>
public enum ActorPropJongryu
{
	None = 0,
	BeachBall = 1,
	Bed = 2,
	Bench = 3,
	Bench2 = 4,
	Bench2_Small = 5,
	Bird_Yellow = 6,
	Boat01 = 7,
	Boat02 = 8,
	BoatTube = 9,
	Bus = 10,
	BusStation = 11,
	BusStation_Small = 12,
	Cat_Black = 13,
	Cat_Tiger = 14,
	Chair = 15,
	Chair2 = 16,
	DuckTube = 17,
	Frank = 18,
	Gani_Bung = 19,
	Heart_Bung = 20,
	Lani_Bung = 21,
	MerryGround = 22,
	PoolSlide = 23,
	RoadEnd_Sign = 24,
	Rug = 25,
	SeaSaw = 26,
	Sink = 27,
	Slide = 28,
	SmallBoat = 29,
	SpringBird = 30,
	SpringWhale = 31,
	Stair = 32,
	Stair_Big = 33,
	Swing = 34,
	Table = 35,
	Table3 = 36,
	Tayo = 37,
	Tayo_Bung = 38,
	Wardrobe = 39,
};

/*
 * Keeps static registries of actors, props and toy roots, each as a list for ordered iteration
 * plus an index-keyed dictionary for lookup, and applies bulk operations across them, several of
 * them limited to one toy by comparing toy-root indices. Clear empties all six collections, so
 * units must be added again before any lookup succeeds. Save writes each non-null actor and prop
 * as a JSON array of type, id, local position, rotation, attached prop and toy index. Load reads
 * that array back and reparents, repositions and resets the units it finds by id, so those units
 * must already be registered when it runs. CalculateObstacleAvoidance treats the registered actors
 * as obstacles for steering.
 */
using UnityEngine;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class ActorManager
{
	/// <summary>
	/// Default file for Save and Load when no file name is passed.
	/// </summary>
	static string ms_unitFileName = "unit.000";
	/// <summary>
	/// Load writes the current layout here when the default file's text comes back empty, capturing
	/// a baseline before any saved layout exists.
	/// </summary>
	static public string ms_unitInitFileName = "unit_init.000";

	/// <summary>
	/// A list may hold the same unit or the same index more than once, but each map keeps only the
	/// first unit added for an index. An actor added later under a taken index still joins every
	/// bulk operation, yet GetActor does not return it.
	/// </summary>
	public static List<Actor> g_listActor = new List<Actor>();  
	public static Dictionary<int, Actor> g_mapActor = new Dictionary<int, Actor>();  

	public static List<ActorProp> g_listActorProp = new List<ActorProp>();  
	public static Dictionary<int, ActorProp> g_mapActorProp = new Dictionary<int, ActorProp>();  

	public static List<ToyRoot> g_listToyRoot = new List<ToyRoot>();  
	public static Dictionary<int, ToyRoot> g_mapToyRoot = new Dictionary<int, ToyRoot>();  

	public static void AddActor(Actor kActor)
	{
		g_listActor.Add (kActor);
		if(g_mapActor.ContainsKey(kActor.ActorIndex) == false)
			g_mapActor.Add (kActor.ActorIndex, kActor);
	}
	/// <summary>
	/// Removes the map entry only when it is this actor, so deleting a duplicate keeps the entry of
	/// the first actor holding that index.
	/// </summary>
	public static void DelActor(Actor kActor)
	{
		g_listActor.Remove (kActor);
		if (GetActor(kActor.ActorIndex) == kActor)
			g_mapActor.Remove (kActor.ActorIndex);
	}
	public static void AddActorProp(ActorProp kProp)
	{
		g_listActorProp.Add (kProp);
		if(g_mapActorProp.ContainsKey(kProp.GetActorPropIndex()) == false)
			g_mapActorProp.Add (kProp.GetActorPropIndex(), kProp);
	}
	public static void AddToyRoot(ToyRoot kRoot)
	{
		g_listToyRoot.Add (kRoot);
		if(g_mapToyRoot.ContainsKey(kRoot.GetToyIndex()) == false)
			g_mapToyRoot.Add (kRoot.GetToyIndex(), kRoot);
	}
	/// <summary>
	/// Lists and maps are emptied together so the two views cannot disagree; the units themselves
	/// are not touched.
	/// </summary>
	public static void Clear()
	{
		g_listActor.Clear ();
		g_mapActor.Clear ();
		g_listActorProp.Clear ();
		g_mapActorProp.Clear ();
		g_listToyRoot.Clear ();
		g_mapToyRoot.Clear ();
	}
	public static Actor GetActor(int iKey)
	{
		Actor kActor = null;
		if (g_mapActor.TryGetValue (iKey, out kActor) == true)
			return kActor;
		return null;
	}
	public static ActorProp GetActorProp(int iKey)
	{
		ActorProp kProp = null;
		if (g_mapActorProp.TryGetValue (iKey, out kProp) == true)
			return kProp;
		return null;
	}
	public static ToyRoot GetToyRoot(int iKey)
	{
		ToyRoot kRoot = null;
		if (g_mapToyRoot.TryGetValue (iKey, out kRoot) == true)
			return kRoot;
		return null;
	}
	/// <summary>
	/// Dictionary enumeration order is not defined, so when several props qualify, the one returned
	/// is not tied to the order they were added. A prop qualifies only while it carries at least
	/// one actor and has camera follow set.
	/// </summary>
	public static ActorProp GetActorPropCameraFollow()
	{
		foreach( KeyValuePair<int, ActorProp> pair in g_mapActorProp)
		{
			ActorProp kProp = pair.Value;
			if(kProp.GetActorCount() > 0 && kProp.GetFollowCamera() == true)
				return kProp;
		}
		return null;
	}
	/// <summary>
	/// Turning kinematic on skips actors that are on a prop or in water, which leaves their bodies
	/// simulated; turning it off applies to every actor.
	/// </summary>
	public static void SetAllKinematic(bool bValue)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			if(bValue == true)
			{
				if(g_listActor[i].GetPropOn() == false && g_listActor[i].GetInWater() == false)
					g_listActor[i].SetRigidKinematic(bValue);
			}
			else
				g_listActor[i].SetRigidKinematic(bValue);
		}
	}
	public static void SetAllGravity(bool bValue)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			g_listActor[i].SetRigidGravity(bValue);
		}
	}
	/// <summary>
	/// An actor riding an attach-type prop counts as part of the prop's toy; any other actor counts
	/// as part of its own actor root's toy. Matching actors have their properties cleared and their
	/// animation replayed, but the new state is played only for enabled actors whose GameObject is
	/// active.
	/// </summary>
	public static void SetAllStateReset(UNITSTATE eState, int fromToy)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			int iToyIndex = 0;
			ActorProp kProp = g_listActor[i].GetActorProp();
			if(kProp != null && kProp.PropType == ActorPropType.Prop_Attach)
			{
				iToyIndex = kProp.GetPropRoot().toyRoot.GetToyIndex();
			}
			else
			{
				iToyIndex = g_listActor[i].GetActorRoot().toyRoot.GetToyIndex();
			}

			if(iToyIndex == fromToy)
			{
				g_listActor[i].ClearProperty();
				if(g_listActor[i].enabled == true && g_listActor[i].gameObject != null && g_listActor[i].gameObject.activeSelf == true)
					g_listActor[i].PlayState(eState);
				g_listActor[i].CurAniStateJustReplay();
			}
		}
	}
	/// <summary>
	/// Re-enters the given state for every actor already in it, clearing properties first, which
	/// restarts that state from its beginning.
	/// </summary>
	public static void SetAllStateResetCheck(UNITSTATE eState)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			if(g_listActor[i].GetCurState() == eState)
			{
				g_listActor[i].ClearProperty();
				g_listActor[i].PlayState(eState);
				g_listActor[i].CurAniStateJustReplay();
			}
		}
	}

	/// <summary>
	/// Actors are matched here by their own root's toy, not by an attached prop's toy as in
	/// AllUnitShow, so an actor riding another toy's prop scales with its root's toy.
	/// </summary>
	public static void AllUnitScale(Vector3 vScale, int fromToy)
	{ 
		int i;
		for(i=0; i<g_listActor.Count; i++)
		{ 
			// 2016-08-14 장난감별로 작동
			if(g_listActor[i].GetActorRoot().toyRoot.GetToyIndex() == fromToy)
			{
				g_listActor[i].transform.localScale = vScale;
			}
		}
		for(i=0; i<g_listActorProp.Count; i++)
		{
			// 2016-08-14 장난감별로 작동
			if(g_listActorProp[i].GetPropRoot().toyRoot.GetToyIndex() == fromToy)
			{
				g_listActorProp[i].transform.localScale = vScale;
			}
		}
	}

	public static void AllUnitShow(bool bShow, int fromToy)
	{ 
		// 2016-07-19 장난감 위에 올라탄 것도 포함.
		int iCount = g_listActor.Count;
		int i = 0;
		for(; i<iCount; i++)
		{
			int iToyIndex = 0;
			ActorProp kProp = g_listActor[i].GetActorProp();
			// Uses the same toy selection as SetAllStateReset: an actor on an attach-type prop is
			// shown or hidden with the prop's toy.
			if(kProp != null && kProp.PropType == ActorPropType.Prop_Attach)
			{
				iToyIndex = kProp.GetPropRoot().toyRoot.GetToyIndex();
			}
			else
			{
				iToyIndex = g_listActor[i].GetActorRoot().toyRoot.GetToyIndex();
			}
			if(iToyIndex == fromToy)
			{
				g_listActor[i].Show(bShow);
			}
		}
		// 2016-08-14 장난감별로 작동
		iCount = g_listActorProp.Count;
		i = 0;
		for(; i<iCount; i++)
		{
			if(g_listActorProp[i].GetPropRoot().toyRoot.GetToyIndex() == fromToy)
			{
				g_listActorProp[i].Show(bShow);
			}
		}
	}

	/// <summary>
	/// Applies to every actor and prop, regardless of toy.
	/// </summary>
	public static void AllUnitBlowShadow(bool bEnable)
	{
		int iCount = g_listActor.Count;
		int i = 0;
		for(; i<iCount; i++)
		{
			g_listActor[i].EnableBlobShadow(bEnable);
		}
		iCount = g_listActorProp.Count;
		i = 0;
		for(; i<iCount; i++)
		{ 
			g_listActorProp[i].EnableBlobShadow(bEnable);
		}
	}

	public static void SetAllPropStateReset(PROPSTATE eState, int fromToy)
	{
		for(int i=0; i<g_listActorProp.Count; i++)
		{
			if(g_listActorProp[i].GetPropRoot().toyRoot.GetToyIndex() == fromToy)
			{
				g_listActorProp[i].PlayState(eState);
			}
		}
	}

	/// <summary>
	/// For each actor on a prop that is not attach-type, moves the actor under the actor root of
	/// the prop's toy and refreshes its remembered origin parent. Actors already under that root
	/// are left alone, so repeated calls act only on hierarchy that has changed.
	/// </summary>
	public static void RefreshActorParentFromProp()
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			Actor kActor = g_listActor[i];
			if(kActor != null)
			{
				ActorProp kProp = kActor.GetActorProp();
				if(kProp != null)
				{
					if(kProp.PropType != ActorPropType.Prop_Attach)
					{
						PropRoot kRoot = kProp.GetPropRoot();
						if(kRoot != null)
						{
							if(kActor.transform.parent != kRoot.toyRoot.GetActorRoot())
							{
								kActor.transform.parent = kRoot.toyRoot.GetActorRoot();
								kActor.SetOriginParentRefresh();
							}
						}
					}
				}
			}
		}
	}

	public static void SetAllPosReset()
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			g_listActor[i].ResetPos();
		}
	}

	public static void SetAllResetPosReset()
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			g_listActor[i].ResetPosReset();
		}
	}

	public static bool GetExistState(UNITSTATE eState)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			if(g_listActor[i].GetCurState() == eState)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The range grows with the actor's radius and is then scaled. For example, a check of 0.3 and
	/// a radius of 0.5 give 0.8, and a place scale of 2 turns that into 1.6 world units. The first
	/// actor within range ends the search.
	/// </summary>
	public static bool GetExistActorInPos(Vector3 vPos, float fCheckRange = 0.3f)
	{
		bool bExist = false;
		for(int i=0; i<g_listActor.Count; i++)
		{
			Actor kActor = g_listActor[i];
			if(kActor != null)
			{
				Vector3 vDiff = kActor.transform.position - vPos;
				float fRange = fCheckRange + kActor.GetRadius();
				fRange *= GlobalConstant.g_fPlaceScale;
				if(vDiff.magnitude <= fRange)
					return true;
			}
		}
		return bExist;
	}

	/// <summary>
	/// Uses the same distance test as GetExistActorInPos but returns the first matching actor in
	/// list order, or null if none matches.
	/// </summary>
	public static Actor GetActorInPos(Vector3 vPos, float fCheckRange = 0.3f)
	{
		for(int i=0; i<g_listActor.Count; i++)
		{
			Actor kActor = g_listActor[i];
			if(kActor != null)
			{
				Vector3 vDiff = kActor.transform.position - vPos;
				float fRange = fCheckRange + kActor.GetRadius();
				fRange *= GlobalConstant.g_fPlaceScale;
				if(vDiff.magnitude <= fRange)
					return kActor;
			}
		}
		return null;
	}

	public static void ToysInFXScale()
	{
		for(int i=0; i<g_listToyRoot.Count; i++)
		{
			g_listToyRoot[i].InFXScale();
		}
	}

	//! //////////////////////////   Json Load, Save
	public static void Save(string strFileName = null)
	{
		// Actors are written first and props after them, one JSON object each. Load tells them
		// apart by the type field, not by their order.
		JSONArray jArray = new JSONArray();
		int i=0;

		for(i=0; i<g_listActor.Count; i++)
		{
			Actor kActor = g_listActor[i];
			if(kActor != null)
			{
				JSONObject jObject = new JSONObject();

				int iActorType = (int)UNIT_BASE_TYPE.UNIT_ACTOR;
				jObject.Add("type", iActorType);
				jObject.Add("id", kActor.ActorIndex);

				// Position is recorded relative to the actor root. The actor is moved under that
				// root just long enough to read localPosition and is then put back under its
				// previous parent, so saving leaves the hierarchy unchanged. Rotation is stored as
				// world euler angles, which Load assigns through eulerAngles.
				Transform tParent = kActor.transform.parent;
				ActorRoot kRoot = kActor.GetActorRoot();
				if(kRoot != null)
				{
					if(kActor.transform.parent != kActor.GetActorRoot())
						kActor.transform.parent = kActor.GetActorRoot().transform;
				}
				jObject.Add("x", kActor.transform.localPosition.x);
				jObject.Add("y", kActor.transform.localPosition.y);
				jObject.Add("z", kActor.transform.localPosition.z);
				jObject.Add("fx", kActor.transform.eulerAngles.x);
				jObject.Add("fy", kActor.transform.eulerAngles.y);
				jObject.Add("fz", kActor.transform.eulerAngles.z);

				if(kActor.transform.parent != tParent)
					kActor.transform.parent = tParent;

				// Only an attach-type prop is stored here; 0 means none, and Load treats it as not
				// attached because it tests for a value above 0.
				int iAttachProp = 0;
				ActorProp kProp = kActor.GetActorProp();
				if(kProp != null)
				{
					if(kProp.PropType == ActorPropType.Prop_Attach)
						iAttachProp = kProp.GetActorPropIndex();
				}
				jObject.Add("attachprop", iAttachProp);

				// An actor without an actor root is saved with toy index 0.
				int iToyIndex = 0;
				if(kRoot != null)
					iToyIndex = kRoot.toyRoot.GetToyIndex();
				jObject.Add("toyroot", iToyIndex);

				jArray.Add(jObject);
			}
		}

		for(i=0; i<g_listActorProp.Count; i++)
		{
			ActorProp kActorProp = g_listActorProp[i];
			if(kActorProp != null)
			{
				JSONObject jObject = new JSONObject();

				int iActorType = (int)UNIT_BASE_TYPE.UNIT_PROP;
				jObject.Add("type", iActorType);
				jObject.Add("id", kActorProp.GetActorPropIndex());

				jObject.Add("x", kActorProp.transform.localPosition.x);
				jObject.Add("y", kActorProp.transform.localPosition.y);
				jObject.Add("z", kActorProp.transform.localPosition.z);
				// Props store local euler angles, which matches the localEulerAngles that Load
				// assigns.
				jObject.Add("fx", kActorProp.transform.localEulerAngles.x);
				jObject.Add("fy", kActorProp.transform.localEulerAngles.y);
				jObject.Add("fz", kActorProp.transform.localEulerAngles.z);

				int iToyIndex = 0;
				PropRoot kRoot = kActorProp.GetPropRoot();
				if(kRoot != null)
					iToyIndex = kRoot.toyRoot.GetToyIndex();
				jObject.Add("toyroot", iToyIndex);

				jArray.Add(jObject);
			}
		}

		// A null file name falls back to the default unit file.
		if(strFileName != null)
			GameUtil.SaveTextToFile(strFileName, jArray.ToString());
		else
			GameUtil.SaveTextToFile(ms_unitFileName, jArray.ToString());
	}

	/// <summary>
	/// Checks the voice text against a fixed list of names in order, so the first name it contains
	/// wins. No match, or an index with no registered actor, does nothing.
	/// </summary>
	public static void VoiceCommand(string strVoice)
	{
		int iIndex = -1;
		if(strVoice.Contains("뽀로로"))
		{
			iIndex = (int)ACTORINDEX.A_POROROW;
		}
		else if(strVoice.Contains("패티"))
		{
			iIndex = (int)ACTORINDEX.A_PATTY;
		}
		else if(strVoice.Contains("크롱"))
		{
			iIndex = (int)ACTORINDEX.A_CROW;
		}
		else if(strVoice.Contains("에디"))
		{
			iIndex = (int)ACTORINDEX.A_EDDY;
		}
		else if(strVoice.Contains("루피"))
		{
			iIndex = (int)ACTORINDEX.A_ROOPY;
		}
		else if(strVoice.Contains("포비"))
		{
			iIndex = (int)ACTORINDEX.A_POBY;
		}

		if(iIndex >= 0)
		{
			Actor kActor = ActorManager.GetActor(iIndex);
			if(kActor != null)
				kActor.SetVoiceCall(true);
		}
	}

	/// <summary>
	/// Restores only units already registered under the saved ids. Entries whose id has no
	/// registered unit are skipped, and registered units missing from the file are left untouched.
	/// Null text stops the load; empty text from the default file saves the current layout to the
	/// init file instead.
	/// </summary>
	public static void Load(string fileName = null, bool bChangeState = true)
	{
		string strContent = null;
		if(fileName != null)
			strContent = GameUtil.LoadTextFromFile(fileName);
		else
			strContent = GameUtil.LoadTextFromFile(ms_unitFileName);
		
		if(strContent == null)
		{
			return;
		}
		else if(strContent.Length == 0)
		{
			if(fileName == null)
				Save(ms_unitInitFileName);
			return;
		}
		// Text that cannot be parsed yields no array, and the load stops with nothing changed.
		JSONArray jArray = JSONArray.Parse(strContent);
		if(jArray == null)
		{
			return;
		}

		for(int iI=0; iI<jArray.Length; iI++)
		{
			JSONValue jValue = jArray[iI];
			{
				JSONObject jObject = jValue.Obj;

				int iActorType = (int)jObject.GetNumber("type");
				int iIndex = (int)jObject.GetNumber("id");
				// A toy index with no registered root leaves kToyRoot null, and actors then keep their
				// current parent.
				int iToyIndex = (int)jObject.GetNumber("toyroot");
				ToyRoot kToyRoot = GetToyRoot(iToyIndex);

				Vector3 vPos;
				Vector3 vEuler;
				vPos.x = (float)jObject.GetNumber("x");
				vPos.y = (float)jObject.GetNumber("y");
				vPos.z = (float)jObject.GetNumber("z");
				vEuler.x = (float)jObject.GetNumber("fx");
				vEuler.y = (float)jObject.GetNumber("fy");
				vEuler.z = (float)jObject.GetNumber("fz");

				if(iActorType == (int)UNIT_BASE_TYPE.UNIT_ACTOR)
				{
					// A value above 0 names a prop for the actor to ride; 0 means the actor stands
					// on its toy root.
					int iAttach = (int)jObject.GetNumber("attachprop");

					Actor kActor = ActorManager.GetActor(iIndex);
					if(kActor != null)
					{
						kActor.StartBaseAniState();
						ActorProp kPrevProp = kActor.GetActorProp();
						if(iAttach > 0)
						{
							ActorProp kProp = GetActorProp(iAttach);
							// The previous prop is left only when it differs from the one being
							// attached, so reloading an actor onto the same prop does not take it
							// off first.
							if(kPrevProp != null && kPrevProp != kProp)
								kActor.OnActorPropOut();
							if(kProp != null)
							{

								// With a prop root, the actor goes under that toy's actor root;
								// without one, the saved toy root is used instead. With neither,
								// the actor keeps its current parent and only its position is set.
								PropRoot kRoot = kProp.GetPropRoot();
								if(kRoot != null)
								{
									kActor.transform.parent = kRoot.toyRoot.GetActorRoot();
									kActor.transform.localScale = Vector3.one;
									kActor.SetActorRoot(kRoot.toyRoot.GetActorRootComponent());
									kActor.SetOriginParentRefresh();
								}
								else if(kToyRoot != null)
								{
									kActor.transform.parent = kToyRoot.GetActorRoot();
									kActor.SetActorRoot(kToyRoot.GetActorRootComponent());
									kActor.SetOriginParentRefresh();
								}
								kActor.transform.localPosition = vPos;

								kActor.PropCheckProcess(false);
							}
						}
						else
						{
							// When the actor is not attached, it leaves any current prop and is
							// placed under the saved toy's actor root. If that toy is not
							// registered, the actor keeps both its parent and its position.
							if(kPrevProp != null)
								kActor.OnActorPropOut();
							if(kToyRoot != null)
							{
								if(kActor.transform.parent != kToyRoot.GetActorRoot())
									kActor.transform.parent = kToyRoot.GetActorRoot();
								kActor.transform.localPosition = vPos;
								kActor.SetActorRoot(kToyRoot.GetActorRootComponent());
								kActor.SetOriginParentRefresh();
							}
						}
						// Rotation, unit scale, path clearing and the optional idle state apply
						// whether or not the actor was moved.
						kActor.transform.eulerAngles = vEuler;
						kActor.transform.localScale = Vector3.one;
						kActor.ClearPath();
						if(bChangeState == true)
							kActor.PlayState(UNITSTATE.STATE_IDLE);

					}
				}
				else if(iActorType == (int)UNIT_BASE_TYPE.UNIT_PROP)
				{
					ActorProp kProp = GetActorProp(iIndex);
					if(kProp != null)
					{
						// A prop whose saved toy is not registered keeps its parent, position and
						// rotation. Its prop root is reassigned only when the prop actually
						// changes parent.
						if(kToyRoot != null)
						{
							Transform tPropRoot = kToyRoot.GetActorPropRoot();
							if(kProp.transform.parent != tPropRoot)
							{
								kProp.transform.parent = tPropRoot;
								kProp.SetPropRoot(kToyRoot.GetActorPropRootComponent());
							}
							kProp.transform.localPosition = vPos;
							kProp.transform.localEulerAngles = vEuler;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Adds up a reflection push from every active obstacle that is both near and ahead, blends it
	/// into the move and returns the new length. Weight example: an avoidance distance of 2 gives 4
	/// squared, and an obstacle at squared distance 1 gives 0.25. With a power of 2 this becomes 1
	/// - 0.0625 = 0.9375, which is then scaled by the strength and by the obstacle's repulsion.
	/// </summary>
	public static float CalculateObstacleAvoidance(ref Vector3 move, IActorAvoider avoider)
	{
		Vector3 avoiderPos = avoider.transform.position;
		float sqrAvoidanceDistance = Mathf.Pow(avoider.avoidanceDistance, 2f);
		Vector3 avoiderForward = avoider.transform.forward;
		float avoidancePower = avoider.avoidancePower;
		Vector3 wallDiff = Vector3.zero;
		float avoidanceAngle = avoider.avoidanceAngle;
		float avoidanceStrength = avoider.avoidanceStrength;

		for(int index = 0 ; index < g_listActor.Count ; index++)
		{
			// Actors form the obstacle pool; the avoider's own obstacle and any disabled or
			// inactive obstacle are skipped.
			Obstacle obs = g_listActor[index];
			if(!obs) continue;
			if(avoider.ownObstacle == obs) continue;
			if(!obs.enabled) continue;
			if(!obs.gameObject.activeInHierarchy) continue;

			Vector3 diff;
			Vector3 diffNormal;
			float sqrMagnitude;

			switch(obs.obstacleType)
			{
			case ObstacleType.Point:
				{
					diff = obs.transform.position - avoiderPos;
					diffNormal = diff.normalized;
					sqrMagnitude = diff.sqrMagnitude;
					break;
				}

			case ObstacleType.Line:
				{
					// Line obstacles measure the distance to the closest point the helper returns
					// for the line through pointA and pointB.
					Vector3 closestPoint = MathUtils.GetClosestPoint2Line(obs.pointA.position, obs.pointB.position, ref avoiderPos);

					diff = closestPoint - avoiderPos;
					diffNormal = diff.normalized;
					sqrMagnitude = diff.sqrMagnitude;
					break;
				}

			case ObstacleType.Sphere:
				{
					// Sphere obstacles take their direction toward the center but measure the
					// distance to a point half a radius in from the center, on the avoider's side.
					Vector3 posA = obs.transform.position - avoiderPos; posA.Normalize();
					diffNormal = posA;
					posA = obs.transform.position - posA * (obs.radius * 0.5f);

					diff = posA - avoiderPos;
					sqrMagnitude = diff.sqrMagnitude;
					break;
				}

			default:
				{
					diff = obs.transform.position - avoiderPos;
					diffNormal = diff.normalized;
					sqrMagnitude = diff.sqrMagnitude;
					break;
				}
			}

			// Only obstacles within the avoidance distance and within the avoidance angle of the
			// forward direction push.
			if(sqrMagnitude < sqrAvoidanceDistance)
			{
				float dirDiff = Vector3.Angle(avoiderForward, diffNormal);

				if(dirDiff < avoidanceAngle)
				{
					Vector3 reflection = Vector3.Reflect(avoiderForward, diffNormal);
					float amount = Mathf.Clamp01(sqrMagnitude / sqrAvoidanceDistance);
					amount = 1f - Mathf.Pow(amount, avoidancePower);
					amount *= avoidanceStrength;

					float repulsionAmount = amount * obs.repulsion;

					wallDiff += (reflection * repulsionAmount); //wall avoidance
				}
			}
		}

		// The persistance factor keeps part of the incoming move before the summed push is added.
		move = (move * avoider.persistance) + wallDiff;
		return move.magnitude;
	}
}

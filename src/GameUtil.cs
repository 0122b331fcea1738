/*
 * Static helpers shared across the game: yaw angles from directions, tests for an actor inside a
 * circle, fan or rectangle, Base64 text conversion, and child lookup by path or by name. Further
 * helpers load and save text files under Application.temporaryCachePath, scale particles through
 * ParticleScaler, show Android toasts and set label text with a null guard. The area tests pad the
 * area by the actor's radius. IsInSquare rejects actors outside a bounding circle before its exact
 * test, and reuses one static Rect on every call.
 */
using UnityEngine;
using System.Text;
using System.IO;

using System;

public class GameUtil {

    private static float g_fTwoPi = 2.0f * Mathf.PI;

	/// <summary>
	/// Flattens the direction onto the ground and returns its angle in radians from +Z, measured
	/// toward +X, in [0, 2π); e.g. +X gives π/2 and -X gives 2π - π/2 = 3π/2. A vertical or zero
	/// vector normalizes to zero, which gives acos(0) = π/2.
	/// </summary>
	public static float CalcYaw( Vector3 vDir )
	{
		vDir.y = 0.0f;
		vDir.Normalize();
		float fCos = Vector3.Dot( Vector3.forward, vDir );
		float fYaw = Mathf.Acos( fCos );
		if( vDir.x >= 0 )
			return fYaw;
		return g_fTwoPi - fYaw;
	}

	/// <summary>
	/// Same angle in degrees, in [0, 360); e.g. (-1, 0, 0) gives 270.
	/// </summary>
	public static float CalcYawDeg( Vector3 vDir )
	{
		vDir.y = 0.0f;
		vDir.Normalize();
		float fCos = Vector3.Dot( Vector3.forward, vDir );
		float fYaw = Mathf.Acos( fCos );
		if (vDir.x >= 0)
			return 180.0f * (fYaw / Mathf.PI);
		return 180.0f * ((g_fTwoPi - fYaw) / Mathf.PI);
	}

    /// <summary>
    /// Unsigned angle from +Z in degrees, 0 to 180, so (1, 0, 0) and (-1, 0, 0) both give 90.
    /// </summary>
    public static float CalcYawDeg2(Vector3 vDir)
    {
        vDir.y = 0.0f;
        vDir.Normalize();
        float fCos = Vector3.Dot(Vector3.forward, vDir);
        float fYaw = Mathf.Acos(fCos);
        return 180.0f * (fYaw / Mathf.PI);
    }

    public static bool IsInCircle( Actor actor, Vector3 basePosition, float radius )
	{
		// Compares squared 3D distances, height included, against the radius padded by the actor's
		// radius.
		radius += actor.GetRadius();
		return (( actor.transform.position - basePosition ).sqrMagnitude <= radius * radius);
	}

	public static bool IsInFan( Actor actor, Vector3 basePosition, Vector3 baseDirection, float radius, float fanAngle )
	{
		radius += actor.GetRadius();
		Vector3 toward = actor.transform.position - basePosition;
		// fanAngle is the full opening, so 90 accepts directions up to 45 degrees either side of
		// baseDirection; the angle test uses the actor's centre, not the padded radius.
		return ((toward).sqrMagnitude <= radius * radius) && (Vector3.Angle(toward, baseDirection) <= fanAngle * 0.5f);
	}

	static Rect rect = new Rect();

	public static bool IsInSquare( Actor actor, Vector3 basePosition, Vector3 baseDirection, float width, float length )
	{
		// circle colision that contains all squares.
		if (!IsInCircle(actor, basePosition, (width + length) * 0.5f))
			return false;

		// exact square collision test.
		Vector3 rotatedPoint = Quaternion.Inverse(Quaternion.LookRotation(baseDirection)) * (actor.transform.position - basePosition);
		// The actor's offset is rotated into baseDirection's frame, and the rectangle is centred
		// on basePosition, with width on x and length on z, each grown by the actor's diameter;
		// e.g. width 2, length 4 and radius 0.5 give a 3 by 5 rect starting at (-1.5, -2.5).
		Vector2 elongatedSize = new Vector2(width + actor.GetRadius() * 2.0f, length + actor.GetRadius() * 2.0f);
		rect.position = -elongatedSize * 0.5f;
		rect.size = elongatedSize;
		return rect.Contains(new Vector2(rotatedPoint.x, rotatedPoint.z));
	}

	/*
	 // Base64 encoding
	 */
	public static string Base64Encoding(string origin_string)
	{
		try
		{
			byte[] encByte = UTF8Encoding.UTF8.GetBytes( origin_string );
			string _txt = System.Convert.ToBase64String( encByte );
			_txt = _txt.Replace("\\","");
			return _txt;
		}
		catch (System.FormatException)
		{
			return origin_string;
		}
	}

	/*
	 // Base64 decoding
	 */
	public static string Base64Decoding(string base64_string)
	{
		try
		{			
			string imsi_txt = base64_string;
			imsi_txt = imsi_txt.Replace("\\","");
			// Malformed Base64 throws FormatException, and the catch returns the input unchanged.
			byte[] decByte = System.Convert.FromBase64String( imsi_txt );
			return UTF8Encoding.UTF8.GetString( decByte );
		}
		catch (System.FormatException)
		{
			return base64_string;
		}
	}

	/*
	find target GameObject
	*/
	public static SelectType FindChildRecursiveType< SelectType >( Transform parent, string str_address ) where SelectType : Component
	{
		// Walks the path one Transform.Find per '/' segment. An empty segment stops the walk, so
		// "a//b" resolves to a. The result is null when a segment is missing or the last node
		// lacks the component.
		string[] seq = str_address.Split('/');
		Transform cur_node = parent;

		// 비어있는 문자열이라면 현재 노드를 리턴함
		for (int i = 0; i < seq.Length; ++i)
		{
			if (string.IsNullOrEmpty(seq[i]))
				break;

			cur_node = cur_node.Find(seq[i]);
			if ( cur_node == null )
				break;
		}

		if ( cur_node == null )
			return null;

		SelectType ret = cur_node.GetComponent< SelectType >();
		if ( null != ret )
			return ret;
		
		return null;
	}

	/*
	 Recursive children find.
	 */
	public static Transform FindChildByName(string ThisName, Transform ThisGObj, bool includeInactiveChild = true) {
		if (ThisGObj.name == ThisName) {
			return ThisGObj.transform;
		}
		Transform FindResult;
		foreach (Transform ChildGObj in ThisGObj) {
			// The flag filters only the children of the first call, because the recursion passes
			// true, so inactive deeper descendants are still searched.
			if (!includeInactiveChild && !ChildGObj.gameObject.activeSelf)
				continue;
			FindResult = FindChildByName(ThisName, ChildGObj, true);
			if (FindResult != null) {
				return FindResult;
			}
		}
		return null;
	}

	/*
	 Load and Save
	 */
	static string s_strFilePath = string.Empty;
	public static string REG_POLICY_CHECK	= "Policy_";

	public static string LoadTextFromFile( string _strFileName )
	{
		if ( string.IsNullOrEmpty(s_strFilePath) )
			s_strFilePath = Application.temporaryCachePath;

		string strLoadData = string.Empty;
		string strSavePath = @"/" + _strFileName;
		
		// OpenOrCreate creates a missing file empty, so the result is then an empty string. Load
		// and save both use Encoding.Default, so they must stay paired.
		FileStream fs = new FileStream( s_strFilePath + strSavePath, FileMode.OpenOrCreate, FileAccess.Read );
		if (null == fs)
			return null;

		StreamReader sr = new StreamReader(fs, Encoding.Default);
		strLoadData = sr.ReadToEnd();

		sr.Close();
		
		return strLoadData;
	}

	public static void SaveTextToFile( string _strFileName, string _strText )
	{	
		if ( string.IsNullOrEmpty(s_strFilePath) )
			s_strFilePath = Application.temporaryCachePath;
		
		string strSavePath = @"/" + _strFileName;
		
		// FileMode.Create overwrites any existing file.
		FileStream fs = new FileStream( s_strFilePath + strSavePath, FileMode.Create, FileAccess.Write );
		StreamWriter sw = new StreamWriter(fs, Encoding.Default);
		
		sw.Write(_strText);
		
		sw.Close();
	}

    public static void ParticleScale(Transform kRoot, float fScale, bool bRootScale = true)
    {
        // Root scale is set to a uniform fScale rather than multiplied. The two variants differ
        // only in the third argument passed to ParticleScaler.ScaleSystem.
        if ( bRootScale )
            kRoot.localScale = Vector3.one * fScale;
        ParticleSystem[] childParticleSystems = kRoot.GetComponentsInChildren<ParticleSystem>();
		if ( childParticleSystems != null )
        {
			for (int i = 0; i < childParticleSystems.Length; i++)
			{
				ParticleScaler.ScaleSystem(childParticleSystems[i], fScale, true, ParticleScaler.defaultOptions);
			}
        }
    }

    public static void ParticleScale2(Transform kRoot, float fScale, bool bRootScale = true)
    {
        if (bRootScale)
            kRoot.localScale = Vector3.one * fScale;
        ParticleSystem[] childParticleSystems = kRoot.GetComponentsInChildren<ParticleSystem>();
        if (childParticleSystems != null)
        {
            for (int i = 0; i < childParticleSystems.Length; i++)
            {
                ParticleScaler.ScaleSystem(childParticleSystems[i], fScale, false, ParticleScaler.defaultOptions);
            }
        }
    }

    public static void ParticleScaleTransform(Transform kRoot, float fScale)
    {
        ParticleScaler.ScaleByTransform( kRoot, fScale, true);
    }

    public static void ParticleScaleTransform2(Transform kRoot, float fScale)
    {
        ParticleScaler.ScaleByTransformJustSet(kRoot, fScale, true);
    }

	public static void ShowAndroidToastMessage( string message, int iLong = 0 )
	{
		SingletonMonoDontDestroy< ServiceManager >.Instance.Toast ( message, iLong );
	}
	

	public static void ShowAndroidToastMessageFromARCore(string message)
    {
        // Shows a toast through JNI: gets UnityPlayer.currentActivity and posts
        // Toast.makeText(...).show() to it with runOnUiThread; duration 0 is Toast.LENGTH_SHORT.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>(
                    "makeText", unityActivity, message, 0);
                toastObject.Call("show");
            }));
        }
	}

	public static void SetLabelText( UILabel labelObject, string strValue )
	{
		if ( null != labelObject )
			labelObject.text = strValue;
	}



}

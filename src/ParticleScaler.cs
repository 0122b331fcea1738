using UnityEngine;

// Scales particle systems at run time, either through their main module values or through the transform scale.
public static class ParticleScaler
{
	public static ParticleScalerOptions defaultOptions = new ParticleScalerOptions();

	public static void ScaleSystem(ParticleSystem ps, float scale, bool scalePosition, ParticleScalerOptions options)
	{
		if (options == null)
			options = defaultOptions;

		if (scalePosition)
			ps.transform.localPosition = ps.transform.localPosition * scale;

		ParticleSystem.MainModule main = ps.main;
		main.startSizeMultiplier *= scale;
		if (options.velocity)
			main.startSpeedMultiplier *= scale;
		if (options.force)
			main.gravityModifierMultiplier *= scale;
	}

	// Multiplies the root scale; the systems follow it through hierarchy scaling.
	public static void ScaleByTransform(Transform root, float scale, bool includeChildren)
	{
		SetHierarchyScaling(root, includeChildren);
		root.localScale = root.localScale * scale;
	}

	// Like ScaleByTransform, but sets the scale, so repeated calls do not add up.
	public static void ScaleByTransformJustSet(Transform root, float scale, bool includeChildren)
	{
		SetHierarchyScaling(root, includeChildren);
		root.localScale = Vector3.one * scale;
	}

	static void SetHierarchyScaling(Transform root, bool includeChildren)
	{
		ParticleSystem[] systems = includeChildren ? root.GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { root.GetComponent<ParticleSystem>() };
		for (int i = 0; i < systems.Length; i++)
		{
			if (systems[i] == null)
				continue;
			ParticleSystem.MainModule main = systems[i].main;
			main.scalingMode = ParticleSystemScalingMode.Hierarchy;
		}
	}
}

/*
 * Keeps every registered probe in a static list and blends their influence at a point:
 * CalculateLerp sums per-probe color offsets and direction vectors weighted by horizontal distance
 * into static fields. GetLerpColor and GetLerpVector return those fields until the next
 * CalculateLerp, so each caller must read them straight after calculating.
 */
using UnityEngine;
using System.Collections.Generic;

public class AMO_LightProbeList {

	public static List<AMO_LightProbe>	s_lLightProbe = new List<AMO_LightProbe>();
	static Vector3				s_tempLightVector;
	static Color				s_tempLightColor;
	/// <summary>
	/// Set by InitList so that the first AddLight clears the list once; later adds only append.
	/// </summary>
	static bool 				s_bTagClearBeforeAdd = true;
	
	public static void AddLight(AMO_LightProbe pLight) {
		if ( s_bTagClearBeforeAdd ) {
			s_lLightProbe.Clear();
			s_bTagClearBeforeAdd = false; // dont clear list any more
		}
		
		s_lLightProbe.Add(pLight);
	}
	public static void InitList() {
		s_bTagClearBeforeAdd = true; // clear old light and insert new light in first call AddLight()

		s_lLightProbe.Clear();
	}
	public static void CalculateLerp(Vector3 pos) {
		// Starts from neutral grey and an upward vector; with no probe in range these are the
		// returned values.
		s_tempLightColor = new Color(0.5f,0.5f,0.5f,1.0f);
		s_tempLightVector = Vector3.up;
		int iValidLightCount = 0;
		
		foreach( AMO_LightProbe light in s_lLightProbe) {
			// A cheap square test on x and z rules out far probes before the exact circle test;
			// height (y) is ignored throughout.
			if ( pos.x >= light.m_pos.x - light.radius && pos.x <= light.m_pos.x + light.radius &&
				 pos.z >= light.m_pos.z - light.radius && pos.z <= light.m_pos.z + light.radius ) {
				
				float fDist = Mathf.Pow(pos.x - light.m_pos.x, 2) + Mathf.Pow(pos.z - light.m_pos.z, 2);
				if ( fDist < light.radius * light.radius ) {
					float fLerpLength = Mathf.Sqrt(fDist);
					float fLerpValue = 0.0f;
					
					if ( fLerpLength > light.innerRadius ) {
						// Weight falls linearly from 1 at innerRadius to 0 at radius: with radius
						// 100, innerRadius 10 and distance 55 it is -(45/90)+1 = 0.5.
						fLerpValue = -(fLerpLength - light.innerRadius) / (light.radius - light.innerRadius) + 1.0f;
					} else {
						fLerpValue = 1.0f;
					}

					// Each probe adds its color's difference from grey, with alpha left as is, so
					// several probes stack with no averaging.
					s_tempLightColor += (light.lightColor - new Color(0.5f,0.5f,0.5f,0.0f)) * fLerpValue;
					// Points from the query point toward the probe, scaled by the weight, and is
					// added onto the up vector.
					s_tempLightVector += (light.m_pos - pos) * fLerpValue;
					
					iValidLightCount ++;
				}
			}
		}
	}
	public static Color GetLerpColor() {
		return s_tempLightColor;
	}
	public static Vector3 GetLerpVector() {
		return s_tempLightVector;
	}
}

public class AMO_LightProbeArea {
	public List<AMO_LightProbe>	s_lLightProbe = new List<AMO_LightProbe>();
}

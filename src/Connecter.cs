/*
 * Restores a lost Transform reference: when target is null it lowercases the first letter of
 * source, finds that field on the script by reflection and assigns it the child Transform named
 * source.
 */
using UnityEngine;
using System.Reflection;

public class Connecter : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
	
	public static void ConnectIfRequired (MonoBehaviour script,Transform target,string source) {
		if(target == null) {
			Debug.LogWarning (source + "Appear to disconnected");
			
			//FindFieldsUsingReflection
			string fieldName = char.ToLowerInvariant(source[0]) + source.Substring(1);
			// Example: source "HealthBar" looks up the field healthBar, public or private, and the
			// child named "HealthBar".
			FieldInfo myFieldInfo =script.GetType().GetField(fieldName,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
			
			//Resolve the object
			Transform sourceTransform = script.transform.Find(source);
			
			//Connect to the object
			myFieldInfo.SetValue(script,sourceTransform);
		}
	}
}

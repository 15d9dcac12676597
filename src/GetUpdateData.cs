/*
 * Logs, when the configured key is pressed, which live behaviours define Update, LateUpdate or
 * FixedUpdate, by scanning every MonoBehaviour found and reflecting over its instance members.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class GetUpdateData : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.L;

	void Update()
	{
		if(Input.GetKeyDown(keyCode))
			DumpUpdates();
	}

	void DumpUpdates()
	{
		Object[] mbs = Object.FindObjectsOfType(typeof(MonoBehaviour));
		var mList = new HashSet<string>() { "Update", "LateUpdate", "FixedUpdate" };

		Debug.Log("MonoBehs "+mbs.Length);

		foreach(MonoBehaviour mb in mbs)
		{
			// Skips disabled behaviours and those whose own GameObject is inactive; activeSelf
			// ignores the state of the parents.
			if (!mb.enabled) continue;
			if (!mb.gameObject.activeSelf) continue;

			var members = mb.GetType().FindMembers( MemberTypes.All,
			                                       BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
			                                       null, null);
            
			foreach (var member in members)
			{
				// Passing mb as the context lets a click on the log entry select that object.
				if (mList.Contains(member.Name))
					Debug.Log(string.Format("\"{0}\" {1}.{2}", mb.name,  mb.GetType().Name, member.Name), mb);
			}
		}
	}
}

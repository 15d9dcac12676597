/*
 * Logs the playback time of the first CutsceneController found, labelled with testName.
 */
using UnityEngine;

public class TimeCheck : MonoBehaviour {
	public void CheckCurrentTime(string testName)
	{
		var cutscene = FindObjectOfType(typeof(CutsceneController)) as CutsceneController;
        var time = cutscene.currentTime;

        // While an enabled state exists, the logged time is globalTime plus the state's own time.
        if (cutscene.state != null && cutscene.state.enabled)
        {
            time = cutscene.globalTime + cutscene.state.time;
        }

		Debug.Log(testName + ": " + time);
	}
}

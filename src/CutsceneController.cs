/*
 * Plays a looping sequence of animated takes against one music track, with each take's root
 * switched on only while it plays. As a clip enters its last blendMargin seconds, Update starts
 * the next take, puts the outgoing camera on top and fades the outgoing materials' alpha. It hands
 * state over once the old clip is no longer enabled. globalTime holds the timeline start of the
 * current take, with takes overlapping by blendMargin, and it reseeks the music when skipping.
 * After the last take the sequence wraps to take 0 and the music restarts, while Tab, S and Space
 * skip takes or change Time.timeScale.
 */
using UnityEngine;

/// <summary>
/// Serialized bundle for one take: its scene root, Animation component, clip name, camera and the
/// materials to fade.
/// </summary>
[System.Serializable]
public class Take
{
	public GameObject root;
	public Animation animtionObject;
	public string animationName;
	public Camera cam;
	public Material[] materials;
	
	public Take (GameObject root, Animation anim, string name, Camera cam, Material[] materials)
	{
		this.root = root;
		animtionObject = anim;
		animationName = name;
		this.cam = cam;
		this.materials = materials;

	}
}

public class CutsceneController : MonoBehaviour {

	public Take[] takes;
	
	public int startTake;
	[System.NonSerialized]
	public int currentTake = -1 ;
	
	[System.NonSerialized]
	public AnimationState state;
	[System.NonSerialized]
	public float globalTime;
	
	private AudioSource musicAudio;
	
    // Use this for initialization
    private void Start() 
	{
		musicAudio = GetComponent<AudioSource>();
		musicAudio.Play();
		
		rcTimer = new Rect(Screen.width - 80, 10, 80, 30);
		globalTime = 0.0f;
		DeactivateAll();
		// Set one below startTake so that NextTake advances onto it; state is still null, so
		// NextTake skips the timeline step.
		currentTake = startTake - 1;
		NextTake();
		// Offset by one frame so that the first Update's addition brings totalTime to the clip's
		// time.
		totalTime = state.time - Time.deltaTime;
    }
	
	void DeactivateAll ()
	{
		for (int i = 0; i < takes.Length; i++) {
			// Clips then start only through the Play calls below.
			takes[i].animtionObject.playAutomatically = false;
			takes[i].root.SetActive(false);
		}
	}
	
	Color clr_white = new Color(1.0f,1.0f,1.0f,1.0f);
	Color color = new Color(1.0f,1.0f,1.0f,1.0f);
	Color nextColor = new Color(1.0f,1.0f,1.0f,1.0f);
	void Activate (int take)
	{
		Debug.Log("Activate " + take);
		
		takes[take].root.SetActive(true);
		
		for (int i = 0; i < takes[take].materials.Length;i++) {
			// Opaque white undoes any alpha left from an earlier fade.
			takes[take].materials[i].color = clr_white;
		}
	}
	
	void Deactivate (int take)
	{			
		Debug.Log("Deactivate " + take);
		
		takes[take].root.SetActive(false);
	}
	
	public float blendMargin = 0.2f;
	public void NextTake ()
	{		
		if (currentTake >= 0 && state != null) {
			// Takes overlap by blendMargin, so the next one starts that much before the old clip
			// ends, e.g. a length of 5 and a margin of 0.2 add 4.8.
			globalTime += state.length - blendMargin;
			Deactivate(currentTake);
			
			musicAudio.time = globalTime;
		}
		
		currentTake++;
		
		// Wrapping past the last take restarts the music from zero.
		if (currentTake == takes.Length) {
			musicAudio.Stop();
			musicAudio.Play();
			globalTime = 0.0f;
			currentTake = 0;
		}
		
		Activate(currentTake);

		state = takes[currentTake].animtionObject[takes[currentTake].animationName];
		takes[currentTake].animtionObject.Play(takes[currentTake].animationName);
	}
	
	private int blendState = 0;// 0 Idle; 1 Blending;
	private float lastStateLen = 0;
	private int nextTake;
	private AnimationState nextState;
	private float totalTime = 0;
	
	// Update is called once per frame
	void Update() {
		
		totalTime += Time.deltaTime;
		
		if (state != null) {
			if (state.enabled) {
				if (state.time > state.length - blendMargin) {
					
					if (blendState == 0) {
						blendState = 1;
						// Runs once per blend; the modulo makes the last take blend into take 0.
						nextTake = (currentTake + 1) % takes.Length;
						Activate(nextTake);
						lastStateLen = state.length;
						
						nextState = takes[nextTake].animtionObject[takes[nextTake].animationName];
						takes[nextTake].animtionObject.Play(takes[nextTake].animationName);
						
						// Starts the incoming clip at the gap between the running clock and the
						// timeline position of the current take's time.
						float time = totalTime - (globalTime + state.time);
						Debug.Log(time);
						
						nextState.time = time;
						
						// A higher depth renders later, so the fading outgoing camera draws over
						// the incoming one.
						takes[currentTake].cam.depth = 1.0f;
						takes[nextTake].cam.depth = -1.0f;
					}
					// Alpha falls from 1 to 0 across the margin, e.g. length 5, margin 0.2 and
					// time 4.9 give 0.5.
					color.a = (state.length - state.time) / blendMargin;
					nextColor.a = 1.0f - color.a;
					
					
					
					for (int i = 0; i < takes[currentTake].materials.Length;i++) {
						takes[currentTake].materials[i].color = color;
					}
					
				}
				
				else blendState = 0;
			}
			else {	
					
				// Reached once the outgoing clip's state is no longer enabled; take 0 coming next
				// means the loop wrapped.
				if (nextTake == 0) {
					musicAudio.Stop();
					musicAudio.Play();
					globalTime = 0.0f;
				}
				else {
					globalTime += lastStateLen - blendMargin;
				}
					
				blendState = 0;
				Deactivate(currentTake);
				currentTake = nextTake;		
				state = nextState;

						
				for (int i = 0; i < takes[currentTake].materials.Length;i++) {
					takes[currentTake].materials[i].color = clr_white;
				}
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			if (state != null && state.enabled)
				takes[currentTake].animtionObject.Stop();
			
			NextTake();
			// Resynchronizes the running clock with the new take's timeline start.
			totalTime = globalTime;
		}
		
		if (Input.GetKeyDown(KeyCode.S) && Time.timeScale > 0.1f)
		{
			Time.timeScale = 0.1f;
		}
		else if (Input.GetKeyDown(KeyCode.S))
		{
			Time.timeScale = 1f;
		}
		
		// A press sets 10x and the release sets 1x, so holding Space fast-forwards.
		if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyDown(KeyCode.Space))
		{
			if (Time.timeScale > 9.0f) Time.timeScale = 1.0f;
			else Time.timeScale = 10.0f;
		}
	}
	
	[System.NonSerialized]
	public float currentTime = 0;
	Rect rcTimer;
	string timeStr = string.Empty;
	void OnGUI () 
	{
		rcTimer.Set(Screen.width - 120, 10, 120, 50);
		
    	if (state != null && state.enabled) { 
			// Keeps its last value while no clip is enabled.
			currentTime = globalTime + state.time;
		}
		
		timeStr = "Time: " + currentTime.ToString("0.0000") + "\nTotal: " + totalTime.ToString("0.0000");
	
		GUI.color = Color.blue;
		GUI.Label(rcTimer,timeStr);
	
		// A second draw, offset by two pixels in gray, gives the label a shadow.
		rcTimer.x += 2;
		rcTimer.y += 2;
	
		GUI.color = Color.gray;
		GUI.Label(rcTimer,timeStr);
	}
}

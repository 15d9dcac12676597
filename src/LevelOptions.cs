using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Map decorations for one level, covering places, signs, carts and drifting clouds.
/// </summary>
public class LevelOptions : MonoBehaviour
{
    /// <summary>
    /// Game object with 2d images root of market.
    /// </summary>
    public GameObject Market;

    /// <summary>
    /// Game object with 2d images root of kantor.
    /// </summary>
    public GameObject Kantor;

	/// <summary>
	/// Game object with 2d images root of bar.
	/// </summary>
	public GameObject Bar;

    /// <summary>
    /// Game object with 2d images root of market Sign.
    /// </summary>
    public GameObject MarketSign;

    /// <summary>
    /// Game object with 2d images root of kantor Sign.
    /// </summary>
    public GameObject KantorSign;

	/// <summary>
	/// Game object with 2d images root of bar Sign.
	/// </summary>
	public GameObject BarSign;

	/// <summary>
	/// Button objects with 2d images root of places.
	/// </summary>
	public Button[] places;

	/// <summary>
	/// Icons of the three places.
	/// </summary>
	public GameObject[] placesIcons;

    /// <summary>
    /// 2D images of clouds that should be rendered.
    /// </summary>
    public List<GameObject> clouds = new List<GameObject>();

    /// <summary>
    /// List keeping track of cloud UVs so we could preserve an illusion of uniform wind direction. 
    /// </summary>
    public List<float> times = new List<float>(); // Keep track of cloud UV coordinates so clouds would look like moving eternally.

    /// <summary>
    /// Index-carts indicating which cart images will be rendered. 
    /// </summary>
    public GameObject[] carts = new GameObject[5];

    /// <summary>
    /// Clouds and their times are added in pairs, so the same index refers to the same cloud in
    /// both lists.
    /// </summary>
    public void AddCloud(GameObject cloud, float time)
    {
        clouds.Add(cloud);
        times.Add(time);
    }

    public void AddCart(GameObject cart, int index)
    {
        // The index parameter is ignored. The cart number comes from the object's name with those
        // letters trimmed off. A name like "woz3" goes into slot 2. A name that leaves no number
        // makes int.Parse throw.
        string s = cart.name.Trim('w', 'o', 'z', 'W', 'O', 'Z');
        index = int.Parse(s);
        carts[index - 1] = cart;
    }
	
	private void Awake()
	{
        // Autoplay is turned off so SampleClouds can start each cloud at its saved time.
        for (int i=0; i < clouds.Count; i++)
        {
            clouds[i].animation.playAutomatically = false;
        }
	}

	// Initialize the buttons.
	private void Start()
	{
        // This replaces whatever was set in the inspector with every Button under this object,
        // including inactive ones.
        places = GetComponentsInChildren<Button>(true);
		
	}

    private void SampleClouds()
    {
        for (int i = 0; i < clouds.Count; i++)
        {   
            // Each cloud picks up where it stopped, so the wind seems to keep blowing between
            // visits.
            clouds[i].animation.Play("default");
            clouds[i].animation["default"].time = times[i];
            clouds[i].animation.Sample();
        }
    }

     public void OnHide()
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            if (clouds[i].animation.isPlaying)
            {
                // Times are saved only for clouds still playing. The others keep their old value.
                times[i] = clouds[i].animation["default"].time;
            }
        }
    }

	public void Show(bool isActive)
	{
		gameObject.SetActiveRecursively(true);
		
        // Update the 2D images with the info we have.
        for (int i = TraderManager.Instance.CurrentPlayer.Carts; i < carts.Length; i++)
        {
            carts[i].SetActive(false);
        }
		
		SampleClouds();
		
        SetButtonsState(true);
	}

	/// <summary>
	/// Disables the buttons.
	/// </summary>
	public void DisableButtons()
	{
		SetButtonsState(false);
	}

	public void SetButtonsState(bool state)
	{
		// Start may not have run yet, so places can still be null.
		if (places == null)
			return;
		for (int i = 0; i < places.Length; i++)
		{
			if (places[i] != null)
				places[i].SetEnable(state);
		}
	}
}

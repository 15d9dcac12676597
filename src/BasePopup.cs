using UnityEngine;

/// <summary>
/// This class is the base class for all popups.
/// It contains a animation that looks like a scroll opens.
/// </summary>
public class BasePopup : MonoBehaviour, IDialog
{
	/// <summary>
	/// Array of Button objects used in this popup.
	/// </summary>
	public Button[] Buttons;

	/// <summary>
	/// Array of GameObjects (backgrounds).
	/// </summary>
	public GameObject[] backgrounds;

	/// <summary>
	/// Array of GameObjects (clampEdges).
	/// </summary>
	public GameObject[] clampEdges;

	/// <summary>
	/// The gui text.
	/// </summary>
	public SpriteText text;

	/// <summary>
	/// Reference to GUI system.
	/// </summary>
	protected IDialogController ge;

	/// <summary>
	/// The start bar scale y (obsolete).
	/// </summary>
	protected float startBarScaleY;

	/// <summary>
	/// The start bar position (obsolate).
	/// </summary>
	protected float startBarPos;

	/// <summary>
	/// Start x-position of the left edge.
	/// </summary>
	protected float startLX;

	/// <summary>
	/// Start x-poition of the right edge.
	/// </summary>
	protected float startRX;

	/// <summary>
	/// The elapsed show progress.
	/// </summary>
	protected float elapsedShow;

	/// <summary>
	/// Destionation x-position of the left edge.
	/// </summary>
	protected float smallLX;

	/// <summary>
	/// Destionation x-poition of the right edge.
	/// </summary>
	protected float smallRX;

	/// <summary>
	/// Is this popup showing.
	/// </summary>
	protected bool showing;

	/// <summary>
	/// Start x-scale of the background.
	/// </summary>
	protected float startScale;

	/// <summary>
	/// Destination x-scale of the background.
	/// </summary>
	protected float smallScale;

	/// <summary>
	/// Destionation x-uvs stretch of the background.
	/// </summary>
	protected float smallUvs;

	/// <summary>
	/// Mesh object of the main background.
	/// </summary>
	private Mesh bkgMesh;

	/// <summary>
	/// Indicates whether this instance is popup. This mainly concerns the buttons on the dialog (on /off).
	/// </summary>
	public bool isPopup = true;

    /// <summary>
    /// Initializes the popup
    /// </summary>
    /// <param name="ctrl">Reference to the IDialogController object.</param>
	public virtual void Initialize(IDialogController ctrl)
	{
		// The controller reference is kept before anything else, since Hide and EndShow report
		// back through it.
		ge = ctrl;

		// Popups start hidden; they only appear through Show.
		gameObject.SetActive(false);
		// The scroll animation needs three backgrounds: the middle stretch at 0, the left edge at
		// 1 and the right edge at 2. With fewer, the start values stay at zero.
		if (backgrounds.Length >= 3)
		{
			startScale = backgrounds[0].transform.localScale.x;
			startLX = backgrounds[1].transform.localPosition.x;
			startRX = backgrounds[2].transform.localPosition.x;
			// The mesh is fetched once here because UpdatePosition rewrites its UVs every frame.
			bkgMesh = backgrounds[0].GetComponent<MeshFilter>().mesh;
		}
	}

	/// <summary>
	/// Activate this popup: setting it appear
	/// </summary>
	public virtual void Activate()
	{
	}

	/// <summary>
	/// Deactivate this popup: setting it dissapear
	/// </summary>
	public virtual void Deactivate()
	{
	}

	/// <summary>
	/// Starts the show animatio
	/// </summary>
	public virtual void Show()
	{
        StartShow();
	}

	/// <summary>
	/// Hides this popup.
	/// </summary>
	public virtual void Hide()
	{
		gameObject.SetActive(false);
		ge.OnDialogBecameInvisible(this);
	}

	/// <summary>
	/// Gets a value indicating whether this instance is popup.
	/// </summary>
	/// <returns><c>true</c> if this instance is popup; otherwise, <c>false</c>.</returns>
	public virtual bool IsPopup()
	{
		return isPopup;
	}

	/// <summary>
	/// Actions if the player entars the store: not used here.
	/// </summary>
	public virtual void OnLeave()
	{
	}

	/// <summary>
	/// Actions on changing the place: not used.
	/// </summary>
	public virtual void OnPlaceChange()
	{
	}

	/// <summary>
	/// Actions on pressing the escape key.
	/// </summary>
	public virtual void OnEscapeKeyDown()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update()
	{
		if (showing)
		{
			// The show animation runs at twice real time, so it takes half a second from closed to
			// fully open.
			UpdateShow(Time.deltaTime * 2.0f);
			return;
		}
	}

	/// <summary>
	/// Updates the show animation.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public void UpdateShow(float delta)
	{
		elapsedShow += delta;
		// Progress is clamped to 1 so the final frame lands exactly on the open layout before the
		// animation ends.
		if (elapsedShow > 1.0f)
		{
			elapsedShow = 1.0f;
			showing = false;
		}

		UpdatePosition(elapsedShow);

		if (!showing)
		{
			RandomButtonAnimations(Buttons);
			EndShow();
		}
	}

	/// <summary>
	/// Blends from the rolled-up layout at 0 to the fully open layout at 1 by moving both edges and
	/// stretching the middle.
	/// </summary>
	private void UpdatePosition(float progress)
	{
		// Edit left edge transform
		var ledge = backgrounds[1].transform.localPosition;
		ledge.x = Mathf.Lerp(smallLX, startLX, progress);
		backgrounds[1].transform.localPosition = ledge;

		// Edit right edge transform
		var redge = backgrounds[2].transform.localPosition;
		redge.x = Mathf.Lerp(smallRX, startRX, progress);
		backgrounds[2].transform.localPosition = redge;

		// Edit background stretch
		var bkgstr = backgrounds[0].transform.localScale;
		bkgstr.x = Mathf.Lerp(smallScale, startScale, progress);
		backgrounds[0].transform.localScale = bkgstr;

		// Edit uvs
		var uvs = bkgMesh.uv;
		// The UVs are stretched along with the scale so the texture keeps its density instead of
		// smearing. At 10 the open background tiles ten times.
		uvs[1].x = Mathf.Lerp(smallUvs, 10, progress);
		uvs[2].x = Mathf.Lerp(smallUvs, 10, progress);
		bkgMesh.uv = uvs;
		bkgMesh.RecalculateBounds();
		bkgMesh.RecalculateNormals();
	}

	/// <summary>
	/// Alternate buttons get alternate animation flags, so neighbouring buttons don't move in step.
	/// </summary>
	public void RandomButtonAnimations(params Button[] btns)
	{
		int i = 0;
		foreach (var btn in btns)
		{
			btn.PlayRandomAnimation((i % 2) == 0 ? false : true);
			i++;
		}
	}

	/// <summary>
	/// Begin the animation.
	/// </summary>
	public void StartShow()
	{
		// Play the scroll sound unless the map closing sound is playing.
		if (!BelvilorSoundSystem.Instance.IsPlaying(SFX.MapClose))
		{
			BelvilorSoundSystem.Instance.PlaySfx(SFX.Scroll);
		}

		// Everything is deactivated first so only the three backgrounds are visible while the
		// scroll unrolls. EndShow turns the rest back on.
		gameObject.SetActiveRecursively(false);
		gameObject.SetActive(true);

		for (int i = 0; i < 3; i++)
		{
			backgrounds[i].SetActiveRecursively(true);
		}

		// Each edge starts 90% of the way toward the centre of the background, so the closed
		// scroll is one tenth of its full width.
		smallLX = startLX + (backgrounds[0].transform.localPosition.x - startLX) * 0.9f;
		smallRX = startRX + (backgrounds[0].transform.localPosition.x - startRX) * 0.9f;
		// The open layout is applied briefly only to measure the edges' screen positions.
		UpdatePosition(1.0f);
		Vector3 lpos = ObjectManager.Instance.ButtonsCamera.WorldToScreenPoint(backgrounds[1].transform.position);
		Vector3 rpos = ObjectManager.Instance.ButtonsCamera.WorldToScreenPoint(backgrounds[2].transform.position);

		// Update the dialog to initial position
		UpdatePosition(0.0f);
		Vector3 lp = ObjectManager.Instance.ButtonsCamera.WorldToScreenPoint(backgrounds[1].transform.position);
		Vector3 rp = ObjectManager.Instance.ButtonsCamera.WorldToScreenPoint(backgrounds[2].transform.position);

		// Both widths are measured in whole pixels. The ratio of closed to open width gives the
		// starting scale and UV stretch. For example, 60 px against 600 px gives 0.1 of each.
		float smallLeft = Mathf.CeilToInt((lp.x + 0.5f) * Game.screenRect.width) + 1;
		float smallWidth = Mathf.CeilToInt((rp.x + 0.5f) * Game.screenRect.width) - smallLeft;
		float fullLeft = Mathf.CeilToInt((lpos.x + 0.5f) * Game.screenRect.width) + 1;
		float fullWidth = Mathf.CeilToInt((rpos.x + 0.5f) * Game.screenRect.width) - fullLeft;

		smallScale = startScale * (smallWidth / fullWidth);
		smallUvs = 10 * (smallWidth / fullWidth);
		elapsedShow = 0.0f;
		showing = true;
	}

	/// <summary>
	/// Ends the animation and makes the dialog visible.
	/// </summary>
	public virtual void EndShow()
	{
		// All children are activated only once the scroll is fully open. The controller is then
		// told the dialog is visible.
		gameObject.SetActiveRecursively(true);
		ge.OnDialogBecameVisible(this);
	}
}

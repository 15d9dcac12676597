/// <summary>
/// Scene notifications for a fade in or fade out finishing.
/// </summary>
public enum SceneEvent
{
	FadeInFinished,
	FadeOutFinished
}

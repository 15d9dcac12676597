/*
 * Wraps one step of the splash sequence: Init stores the scene and hides the node, Start
 * reactivates it and replays its default animation from the beginning, and OnFinished reports back
 * so the scene can advance.
 */
using UnityEngine;

public class SplashNode : MonoBehaviour 
{
    SplashScene scene;

    public void Init(SplashScene scene)
    {
        this.scene = scene;
        Hide();
    }

    public void Start()
    {
        gameObject.SetActive(true);
        animation.Rewind(animation.clip.name);
        animation.Play(animation.clip.name);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnFinished()
    {
        if (scene != null)
        {
            scene.OnNodeFinished(this);
        }
    }
    
    public float NormalizedTime
    {
        get
        {
            return animation[animation.clip.name].normalizedTime;
        }
    }
}

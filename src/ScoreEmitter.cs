/*
 * Shows score changes as floating text, one at a time. PutDelta queues a value, and Update starts
 * the next one only when the text animation is not playing, so quick successive deltas play in
 * order instead of cutting each other off.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScoreEmitter : MonoBehaviour
{
    public GameObject textObject;
    public GameObject coin;
    public SpriteText text;

    string s;

    List<int> deltas = new List<int>();

    private void Awake()
    {

        textObject.SetActiveRecursively( false );
        textObject.animation.wrapMode = WrapMode.Once;
    }

    void EmitScore( int score )
    {
        textObject.SetActiveRecursively( false );
        textObject.animation.Rewind();

        s = score.ToString();
        // Only positive scores get a plus sign: 25 shows +25, -10 shows -10, and 0 shows 0.
        if (score > 0)
        {
            s = "+" + s;
        }
        text.Text = s;
        textObject.SetActiveRecursively( true );
        textObject.animation.Play();
    }

    public void Update()
    {
        if( textObject.animation.isPlaying == true || deltas.Count == 0 )
        {
            return;
        }

        EmitScore( deltas[0] );
        // Remove deletes the first equal element, which is the one at index 0, so the list works
        // as a first-in first-out queue.
        deltas.Remove( deltas[0] );
    }

    public void PutDelta( int delta )
    {
        deltas.Add( delta );
    }
}

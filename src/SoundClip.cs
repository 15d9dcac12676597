/*
 * Holds a list of clip names and steps through them as an IEnumerator, with AudioClipFlags
 * choosing looping, sequential or single random selection. Reset must run before random selection,
 * because MoveNext only picks an index while it is -1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SoundClip : IEnumerator
{
	protected string[] clipNames = null;
	protected AudioClipFlags flags;

    protected int clipIndex = 0;

	public SoundClip(AudioClipFlags flags, params string[] clipNames)
	{
		this.clipNames = clipNames;
		this.flags = flags;

		// A leading slash marks a name as an absolute path: the slash is stripped in place in the
		// passed array and AbsolutePath is added to the flags.
		if (clipNames!=null)
			for (int i=0; i<clipNames.Length; ++i)
				if (clipNames[i].StartsWith("/"))
				{
					clipNames[i] = clipNames[i].Remove(0, 1);
					this.flags |= AudioClipFlags.AbsolutePath;
				};

	}

	public string[] ClipNames { get { return clipNames; } }

	public AudioClipFlags Flags { get { return flags; } }
	
	#region function enumerator's implementation
	
	public bool MoveNext ()
	{
		if ((flags & AudioClipFlags.Loop) == AudioClipFlags.Loop)
		{
			clipIndex++;
			// Loop wraps around, so with 3 names index 2 advances to 0, and MoveNext never returns
			// false.
			if (clipIndex >= clipNames.Length)
                clipIndex = 0;
			return true;
		} 
		else if ((flags & AudioClipFlags.Sequence) == AudioClipFlags.Sequence)
		{
			clipIndex++;
            return (clipIndex < clipNames.Length);
		}
		else if ((flags & (AudioClipFlags.Random | AudioClipFlags.RandomDontRepeat)) != 0)
		{
			if (clipIndex == -1) 
			{
				clipIndex = UnityEngine.Random.Range(0, clipNames.Length);
				return true;
			} 
			
			return false;
		}
		
		return false;
    }

	public void Reset ()
	{
		clipIndex = -1;
	}

	public object Current
	{
		get
		{			
			return clipNames[clipIndex];
		}
	}
	#endregion
}

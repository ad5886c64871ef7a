/*
 * Plays a sprite-sheet animation on a UI Image. Start caches the Image and the sprite count and
 * can sort the sprites by name, Update steps through the frames at the chosen rate, and Play,
 * Pause and Stop control playback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimImage: MonoBehaviour {

	public Sprite[] sprites;
	public int frame;
	public int fps;
	public bool isPlay;
	public bool sort;

	int length;
	Image img;
	float time;

	void Start()
	{
		// Playback always starts on Start, whatever isPlay was set to in the inspector.
		isPlay = true;
		length = sprites.Length;
		img = GetComponent<Image>();
		if(sort)
		{
			Sort();
		}
	}

	/// <summary>
	/// Swaps any out-of-order pair, so the sprites end up in ascending name order, e.g. "b","a","c"
	/// becomes "a","b","c".
	/// </summary>
	void Sort()
	{
		for(var i=0;i<length-1;i++)
		{
			for(var j=i+1;j<length;j++)
			{
				if(sprites[i].name.CompareTo(sprites[j].name)>0)
				{
					Sprite change = sprites[i];
					sprites[i] = sprites[j];
					sprites[j] = change;
				}
			}
		}
	}

	void Update()
	{
		if(isPlay)
		{
			time += Time.deltaTime;
			// With fps 10 a frame advances once more than 0.1 s has built up. Resetting time to 0
			// throws away any extra time.
			if(time > 1f / fps)
			{
				// The frame is advanced before it is shown, so playback moves on from the current
				// index and wraps to 0 after the last sprite.
				frame++;
				time = 0;
				if(frame >= length ){ frame = 0; }
				img.sprite = sprites[frame];
				img.SetNativeSize();
			}
		}
	}

	public void Play()
	{
		isPlay = true;
	}

	public void Pause()
	{
		isPlay = false;
	}

	public void Stop()
	{
		Pause();
		time = 0;
		frame = 0;
		// Unlike Update, this does not call SetNativeSize, so the Image keeps the size of the last
		// frame shown.
		img.sprite = sprites[0];
	}
}

/*
 * Plays audio through clones of a child AudioSource template. Type 1 uses one looping background
 * source. Types 2 and 3 draw from separate pools that reuse any disabled source and disable it
 * again after its clip ends. Per-type enable flags gate PlaySound and RePlaySound, and the volume
 * setters push new levels to live sources. Clips come from ResHelper.Self, so that instance must
 * exist before any sound plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SoundHelper : MonoBehaviour {

	AudioSource sourceAudio;

	AudioSource backSource;

	bool backSoundEnable = true;
	bool playerSoundEnable = true;
	bool otherSoundEnable = true;

	List<AudioSource> playerAudio;

	List<AudioSource> otherAudio;

	float soundValBack = 1f;
	float soundValPalyer = 1f;
	float soundValOther = 1f;

	private static SoundHelper self = null;
	
	public static SoundHelper Self {
		get { return self; }
	}
	void Awake()
	{
		playerAudio = new List<AudioSource> ();
		otherAudio = new List<AudioSource> ();
		sourceAudio = this.transform.FindChild ("sourceAudio").GetComponent<AudioSource> ();
		if (self == null) {
			self = this;
		}

		if (backSource != null) {
			backSource.enabled = false;
		}
		foreach (AudioSource ad in playerAudio) {
			ad.enabled = false;
		}
		foreach (AudioSource ad in otherAudio) {
			ad.enabled = false;
		}
	}

	public bool BackSoundEnable{
		set{ backSoundEnable = value;}
	}

	public bool PlayerSoundEnable{
		set{ playerSoundEnable = value;}
	}

	public bool OtherSoundEnable{
		set{ 
			otherSoundEnable = value;
			// Disabling sets the NGUI sound volume to 0 and does not touch the pooled sources.
			// Re-enabling restores the stored other volume.
			if(otherSoundEnable)
				NGUITools.soundVolume = soundValOther;
			else
				NGUITools.soundVolume = 0;
		}
	}

	public float SoundValBack{
		set{ 
			soundValBack = value;
			if(backSource != null)
			{
				backSource.volume = soundValBack;
			}
		}
	}

	public void SmoothBackSound(float val , float time)
	{
		if (backSoundEnable && backSource != null) {
			// Tweens toward val scaled by the base volume, so a base of 0.8 and a val of 0.5 give
			// 0.4.
			TweenVolume.Begin(backSource.gameObject , time , soundValBack * val);
		}
	}

	public float SoundValPlayer{
		set{ 
			soundValPalyer = value;
			foreach(AudioSource ad in playerAudio)
			{
				ad.volume = soundValPalyer;
			}
		}
	}

	public float SoundValOther{
		set{ 
			soundValOther = value;
			if(otherSoundEnable)
				NGUITools.soundVolume = soundValOther;
			foreach(AudioSource ad in otherAudio)
			{
				ad.volume = soundValOther;
			}
		}
	}

	public void RePlaySound(string name ,int type , float soundval = 1 , float overtime = 0.5f)
	{
		if (type == 1 && !backSoundEnable)
			return;
		if (type == 2 && !playerSoundEnable)
			return;
		if (type == 3 && !otherSoundEnable)
			return;

		// Only type 1 is handled here. If the same clip is already on an enabled source, only its
		// volume is tweened. A different clip or a disabled source goes through PlaySound. With no
		// background source or clip yet, nothing plays.
		if (type == 1) {
			if (backSource != null && backSource.clip != null) {
				if (backSource.clip.name.Equals (name)) {
					if(backSource.enabled)
					{
						SmoothBackSound(soundval , overtime);
					}else{
						PlaySound(name , type , soundval);
					}
				}else{
					PlaySound(name , type , soundval);
				}
			}
		}
	}

	public void PlaySound(string name , int type, float soundval = 1f)
	{
		AudioClip sound = null;
		if (type == 1 && !backSoundEnable)
			return;
		if (type == 2 && !playerSoundEnable)
			return;
		if (type == 3 && !otherSoundEnable)
			return;
		
		if (type == 1) {
			sound = ResHelper.Self.LoadSound(name);
			if(backSource == null)
			{
				// The background source is created on first use and kept. Later calls swap its
				// clip and restart it.
				backSource = Instantiate(sourceAudio);
				backSource.transform.parent = this.transform;
			}
			backSource.enabled = true;
			backSource.clip = sound;
			backSource.Play();
			backSource.loop = true;
			// Volume fades to soundval over 0.5 s.
			TweenVolume.Begin(backSource.gameObject , 0.5f , soundval);
		}else{
			List<AudioSource> playBaseSource = playerAudio;
			float baseval = soundValPalyer;
			// Player sounds use the stored player volume and ignore soundval. Other sounds use
			// soundval unless it equals the default 1, in which case the stored other volume
			// applies.
			if(type == 3)
			{
				playBaseSource = otherAudio;
				if(soundval == 1)
					baseval = soundValOther;
				else
					baseval = soundval;
			}
			sound = ResHelper.Self.LoadSound(name);
			if(sound != null)
			{
				AudioSource ad = null;
				// A disabled source counts as free. A new clone is added only when every pooled
				// source is busy, so a pool grows to its peak number of overlapping sounds.
				foreach(AudioSource _ad in playBaseSource)
				{
					if(!_ad.enabled)
					{
						ad = _ad;
						break;
					}
				}
				if(ad == null)
				{
					ad = Instantiate(sourceAudio);
					ad.transform.parent = this.transform;
					playBaseSource.Add(ad);
				}
				if(ad != null)
				{
					ad.enabled = true;
					ad.clip = sound;
					ad.Play();
					ad.loop = false;
					ad.volume = baseval;
					// The source is disabled 0.1 s after the clip's length, which returns it to
					// its pool.
					StartCoroutine(enabledSource(ad , sound.length + 0.1f));
				}
			}
		}
	}

	IEnumerator enabledSource(AudioSource ad , float time)
	{
		yield return new WaitForSeconds(time);
		ad.enabled = false;
	}

	/// <summary>
	/// true lowers background volume from 0.5 to 0.1 and the others from 1 to 0.1 over 0.1 s, and
	/// false runs the reverse. Only enabled categories are tweened, and each tween writes through
	/// the setters so live sources follow.
	/// </summary>
	public void SetVoice(bool volumeDown)
	{
		if (volumeDown) {
			if(backSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValBack = a;
			}, 0.5f , 0.1f , 0.1f);

			if(otherSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValOther = a;
			}, 1, 0.1f , 0.1f);

			if(playerSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValPlayer = a;
				}, 1, 0.1f , 0.1f);
		}
		else {
			if(backSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValBack = a;
				}, 0.1f , 0.5f , 0.1f);
			
			if(otherSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValOther = a;
				}, 0.1f , 1 , 0.1f);
			
			if(playerSoundEnable)
				DOTween.To(delegate(float a) {
					Self.SoundValPlayer = a;
				}, 0.1f , 1, 0.1f);
		}
	}
}

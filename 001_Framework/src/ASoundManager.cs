/*
 * Plays a sound effect by looking up a Sound record and loading its clip from the path
 * "foldername/uID", but only while the global isAudioEffectOn switch is true. One entry point
 * finds the sound through a Module record and plays it on a given GameObject; the other plays it
 * on the UI camera's GameObject.
 */
using UnityEngine;

/// <summary>
/// 声音管理
/// </summary>
public static class ASoundManager
{

    public static bool isAudioEffectOn = true;//是否开启音效

    public static void AddAudioSource(GameObject go, string moduleId)
    {
        if (isAudioEffectOn)
        {
            var module = moduleId.GetDataWithTypeById<Module>();
            var soundData = module.soundID.GetDataWithTypeById<Sound>();
            if (soundData != null)
            {
                // An existing AudioSource is reused, so each call swaps its clip rather than
                // adding another source.
                var audio = go.GetComponent<AudioSource>();
                if (audio == null)
                {
                    audio = go.AddComponent<AudioSource>();
                }
                // For example, foldername "sfx" and uID "click" load "sfx/click".
                audio.clip = Framework.AResource.Load<AudioClip>(soundData.foldername + "/" + soundData.uID);
                audio.volume = 1;
                audio.Play();
            }
        }
    }
    public static void AddAudioSourceWithSoundId(string soundId)
    {
        if (isAudioEffectOn)
        {
            var soundData = soundId.GetDataWithTypeById<Sound>();
            if (soundData != null)
            {
                var audio = ExtensionsTools.AddComponentSafe<AudioSource>(Framework.AUIManager.instance.uiCamera.gameObject);
                audio.clip = Framework.AResource.Load<AudioClip>(soundData.foldername + "/" + soundData.uID);
                audio.volume = 1;
                audio.Play();
            }
        }
    }
}

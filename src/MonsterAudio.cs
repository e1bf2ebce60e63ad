/*
 * Plays a footstep clip on each PlayFootStep call and, every few steps, a moan from the mouth
 * source.
 */
using System.Linq;
using UnityEngine;

public class MonsterAudio : MonoBehaviour
{
    public bool isBigMonster = false;

    public AudioSource footstep;
    public AudioClip[] footstepsNormal;
    public AudioClip[] footstepsBig;
    private AudioClip prevStepClip;
    public AudioSource mouth;
    public AudioClip moanSound;
    public AudioClip moanSoundAlt;
    public bool doesMoanOften = false;
    private int stepsToNextMoan;

    private void Awake()
    {
        // Integer Random.Range excludes the top value, so the count is 7–10 steps when
        // doesMoanOften is set and 12–15 otherwise.
        stepsToNextMoan = doesMoanOften ? UnityEngine.Random.Range(7, 11) : UnityEngine.Random.Range(12, 16);
    }

    private void Moan()
    {
        stepsToNextMoan--;

        if (stepsToNextMoan == 0)
        {
            // Without an alternate clip the main moan is always used; otherwise each clip is
            // picked with about even odds.
            var moanSoundAudio = !moanSoundAlt || Random.Range(0f, 1f) >= 0.5f ? moanSound : moanSoundAlt;
            if (mouth.isPlaying) mouth.Stop();
            mouth.PlayOneShot(moanSoundAudio);
            stepsToNextMoan = doesMoanOften ? UnityEngine.Random.Range(7, 11) : UnityEngine.Random.Range(12, 16);
        }
    }

    public void PlayFootStep()
    {
        var footsteps = isBigMonster ? footstepsBig : footstepsNormal;
        // Shuffles the set and takes the first clip unlike the previous one, so no clip plays
        // twice in a row; this needs two distinct clips once a step has played.
        var stepClip = footsteps.OrderBy(random => Random.Range(0f, 1f)).First(clip => clip != prevStepClip);
        if (footstep.isPlaying) footstep.Stop();
        footstep.PlayOneShot(stepClip);
        Moan();
        prevStepClip = stepClip;
    }

}

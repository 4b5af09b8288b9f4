using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HSGlobals;

/// <summary>
/// The Destroyer's end: after the warp out the screen opens on it (now in daylight), explosions
/// run across it, and then the level is complete.
/// </summary>
public class DestructSequence : MonoBehaviour
{
    private const int ExplosionCount = 12;
    private const float ExplosionInterval = 0.2f;

    private static readonly GroundExplosion.ParticleAnimationType[] Blasts =
    {
        GroundExplosion.ParticleAnimationType.Explosion,
        GroundExplosion.ParticleAnimationType.Fire,
        GroundExplosion.ParticleAnimationType.Smoke2,
        GroundExplosion.ParticleAnimationType.Star4
    };

    public void StartSequence()
    {
        StartCoroutine(RunSequence());
    }

    private IEnumerator RunSequence()
    {
        GameplayManager gameplayManager = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game).GetComponent<GameplayManager>();
        GameCamera gameCamera = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.MainCamera).GetComponent<GameCamera>();
        CurtainRender curtain = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Curtains).GetComponentInChildren<CurtainRender>();
        SoundFxPlayer soundPlayer = AudioUtils.GetSoundFxPlayer();

        // The blasts go on the Destroyer's parts in view, or anywhere on it when none are.
        Bounds view = CameraHelper.SceneCameraBounds;
        SpriteRenderer[] allParts = GetComponentsInChildren<SpriteRenderer>();
        List<SpriteRenderer> parts = new List<SpriteRenderer>();
        foreach (SpriteRenderer part in allParts)
        {
            if (Mathf.Abs(part.transform.position.x - view.center.x) < view.extents.x)
            {
                parts.Add(part);
            }
        }
        if (parts.Count == 0)
        {
            parts.AddRange(allParts);
        }

        curtain.FadeIn(0.5f);
        yield return new WaitForSeconds(0.5f);

        soundPlayer.Play("ExplosionDestructBeam");
        for (int i = 0; i < ExplosionCount && parts.Count > 0; i++)
        {
            SpriteRenderer part = parts[Random.Range(0, parts.Count)];
            if (part != null)
            {
                GroundExplosion.CreateExplosion(part, Blasts[Random.Range(0, Blasts.Length)], true, 2f);
            }
            if (i % 4 == 0)
            {
                soundPlayer.Play("ExplosionLong");
                gameCamera.Shake(0.5f, 4f, 10);
            }
            yield return new WaitForSeconds(ExplosionInterval);
        }

        soundPlayer.Play("LevelCleared");
        yield return new WaitForSeconds(1f);

        // The level counts as completed for the mode and skill played, which unlocks the next one
        // and earns its medals; the results (e.g. a new hi-score) are kept before the scene changes.
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        player.MissionRecords.CompleteLevel(player.GameMode, player.SkillLevel, player.CurrentLevel);
        player.AwardMedals(player.CurrentLevel, GameGlobals.baseMedalAwards.EarnedMedals(player.CurrentLevel, player.CurrentLevelAggregates));
        PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber);
        Debug.Log("Level " + player.CurrentLevel + " completed in " + player.GameMode + " " + player.SkillLevel);
        gameplayManager.DestructSequenceComplete();
    }
}

// The level bosses' scene parts: the boss prefab GameplayManager brings in for the level and the
// doors it looks up. A level without a case here has no boss.
using UnityEngine;

public static partial class Scenes
{
    static void AddBoss(int level, GameplayManager game)
    {
        switch (level)
        {
            case 1:
                // A heavy gun that comes out of the large door.
                var door = Obj("BossDoorLarge", null, -550f, 0f);
                door.AddComponent<Animator>();
                door.AddComponent<BossDoorLarge>();
                game._Level1Boss = Prefab("Level1Boss", boss =>
                {
                    Cannon(boss, 40f, 12, 0.6f);
                    boss.AddComponent<CauseSentinelDamage>();
                });
                break;
        }
    }
}

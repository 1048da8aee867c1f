using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts an empty world and joins the scripts as the start's scenes do, with its builders.
public abstract class World
{
    protected World() => Host.NewWorld();

    protected static void Run(float seconds)
    {
        for (float end = Time.time + seconds - 0.001f; Time.time < end;)
        {
            Host.Step(1f / 60);
        }
    }

    // The camera and the sound that every HealthSystem looks for.
    protected static CameraController Stage()
    {
        Build.Audio();
        return Build.Camera(null);
    }

    protected static T Spawn<T>(T prefab, Vector3 at) where T : Object => Object.Instantiate(prefab, at, Quaternion.identity);

    protected static WeaponPickUp PickUp(params Weapon[] allData)
    {
        WeaponPickUp pickup = Build.Zone<WeaponPickUp>("Pickup", new Vector3(0, 0.5f, 2), 0.5f, Build.PickUps);
        pickup.allData = allData;
        return pickup;
    }

    // A player at the origin that has picked up the weapon in front of it.
    protected static PlayerCombat Armed(Weapon weapon)
    {
        PlayerCombat combat = Build.Player(new Vector3(0, 0.5f, 0)).GetComponent<PlayerCombat>();
        PickUp(weapon);
        Run(0.1f);
        combat.PickUp(Build.Pressed);
        Run(0.1f);
        return combat;
    }

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    // What the scripts print, the stand-in's sound lines among it.
    protected static string Output(System.Action action)
    {
        TextWriter console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        action();
        System.Console.SetOut(console);
        return output.ToString();
    }
}

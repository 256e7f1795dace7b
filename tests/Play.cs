using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a person does at the console: the start's own scenes and commands, with the save in a
/// temporary folder.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Application.persistentDataPath = folder;
        Scenes.Register();
        Engine.Boot("Start");
    }

    public void Dispose() => Directory.Delete(folder, true);

    protected string SaveFile => Path.Combine(folder, "GameData.radi");

    protected static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands)
        {
            Commands.Run(command, output);
        }
        return output.ToString();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static GameStatus Status => Find<GameStatus>();

    protected static Evolver[] Beings => Object.FindObjectsOfType<Evolver>();

    /// <summary>The first start finds no save, resets and goes back to the Start scene; the second loads that save.</summary>
    protected static void NewGame() => Run("press SceneLoader.StartGame", "wait 2.1", "press SceneLoader.StartGame", "wait 2.1");

    /// <summary>Takes away the deployers, so that a click lands on a being.</summary>
    protected static void ClearDeployers()
    {
        foreach (BeingDeployment deployer in Object.FindObjectsOfType<BeingDeployment>())
        {
            Object.Destroy(deployer.gameObject);
            Find<BeingSpawner>().RemoveDeployer();
        }
        Run("wait 0.02");
    }

    protected static Evolver[] Spawn(int generation, int count)
    {
        Status.highestGeneration = Math.Max(Status.highestGeneration, generation);
        for (int i = 0; i < count; i++)
        {
            Find<SpawnShopUI>().SpawnBeing(generation);
        }
        return Beings;
    }

    protected static string At(Component c) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", c.transform.position.x, c.transform.position.y);

    /// <summary>Drags the first being onto the second.</summary>
    protected static void Merge(Evolver[] beings) => Run("drag " + At(beings[0]) + " " + At(beings[1]));

    protected static string Show() => Run("show");
}

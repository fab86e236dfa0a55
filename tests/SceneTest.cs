using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// A test that runs GameScene through the player's commands and reads what the game printed.
public abstract class SceneTest : EngineTest
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();

    protected SceneTest(string scene = "GameScene")
    {
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        GameScene.Register();
        UpgradeExample.Register();
        SceneManager.LoadScene(scene);
    }

    protected string Log
    {
        // Console.Out is the synchronized writer that SetOut made: locking it keeps out prints from other threads.
        get { lock (Console.Out) return output.ToString(); }
    }

    /// <summary>Runs player commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        var start = Log.Length;
        foreach (var command in commands)
        {
            Program.Command(command);
        }
        return Log.Substring(start);
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    /// <summary>The nearest active ring ahead of the ball, as the player's show finds it.</summary>
    protected static CirclePoolable NextRing(out Vector3 local)
    {
        return Program.NextRing(Find<BallController>(), out local);
    }

    /// <summary>Plays road 4's first segment with perfects up to the start of its bonus stage.</summary>
    protected void PlayRoadFourToItsBonusStage()
    {
        SJUserDataManager.Instance.RoadLevel = 3;
        SceneManager.LoadScene("GameScene");
        Do("tap");
        PassRings(40, 0);
        for (var frame = 0; frame < 900 && !GameManager.Instance.IsBonusInProgress; frame++)
        {
            Engine.Frame(1f / 60f);
        }
    }

    /// <summary>Steers through the next rings, offset sideways from each ring's centre towards the road's middle.</summary>
    protected void PassRings(int count, float offset)
    {
        var ball = Find<BallController>();
        for (var i = 0; i < count && !GameManager.Instance.IsGameOver && !ball.IsDead; i++)
        {
            var ring = NextRing(out var local);
            if (ring == null)
            {
                return;
            }
            var target = local.x + (local.x > 0 ? -offset : offset);
            var pixels = (target - GameManager.Instance.BallXPos) / ball.SideForce * Screen.width;
            Do(FormattableString.Invariant($"drag {pixels}"));
            for (var frame = 0; frame < 600 && !ball.IsDead; frame++)
            {
                Engine.Frame(1f / 60f);
                if (ball.transform.InverseTransformPoint(ring.CircleRingHandler.transform.position).z < -1)
                {
                    break;
                }
            }
        }
    }

    public override void Dispose()
    {
        Console.SetOut(console);
        base.Dispose();
    }
}

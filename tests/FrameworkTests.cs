using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Rating;
using UnityEngine;
using Xunit;

public class FrameworkTests : EngineTest
{
    private class CountingPoolable : PoolableObject
    {
        public int Inits;
        public int CleanUps;
        public override void Init() { Inits++; }
        public override void CleanUp() { CleanUps++; }
    }

    [Fact]
    public void PoolReusesAFreedObjectAndClonesWhenAllAreInUse()
    {
        var prefab = new GameObject("Piece").AddComponent<CountingPoolable>();
        prefab.gameObject.SetActive(false);
        ObjectPooler.Instance.Prefabs.Add(prefab);

        var first = ObjectPooler.Instance.GetPooledObject<CountingPoolable>();
        var second = ObjectPooler.Instance.GetPooledObject<CountingPoolable>();
        Assert.NotSame(first, second);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal("Piece", first.name);

        first.Deactivate();
        Assert.Equal(1, first.CleanUps);
        Assert.False(first.gameObject.activeSelf);

        var third = ObjectPooler.Instance.GetPooledObject<CountingPoolable>();
        Assert.Same(first, third);
        Assert.Equal(2, third.Inits);
    }

    private class CountingSingleton : MonoSingleton<CountingSingleton>
    {
        public int Inits;
        public override void Init() { Inits++; }
    }

    [Fact]
    public void SingletonIsTheSceneOneAndInitsOnce()
    {
        var inScene = new GameObject("Holder").AddComponent<CountingSingleton>();
        Assert.Same(inScene, CountingSingleton.Instance);
        Assert.Same(inScene, CountingSingleton.Instance);
        Assert.Equal(1, inScene.Inits);

        Object.Destroy(inScene.gameObject);
        var made = CountingSingleton.Instance;
        Assert.NotSame(inScene, made);
        Assert.Equal(1, made.Inits);
    }

    [Fact]
    public void UserDataIsSavedAndCurrencyChangesAreAnnounced()
    {
        var changes = new List<double>();
        SJUserDataManager.Instance.OnCurrencyUpdate += changes.Add;
        Assert.Equal(-1, SJUserDataManager.Instance.SelectedBall);
        SJUserDataManager.Instance.Currency = 120;
        SJUserDataManager.Instance.Currency = 120;
        SJUserDataManager.Instance.RoadLevel = 3;
        SJUserDataManager.Instance.BallColorOverride = new Color(1, 0.5f, 0, 1);
        Assert.Equal(new double[] { 120 }, changes);

        Engine.Reset();
        Assert.Equal(120f, SJUserDataManager.Instance.Currency);
        Assert.Equal(3, SJUserDataManager.Instance.RoadLevel);
        Assert.Equal(new Color(1, 0.5f, 0, 1), SJUserDataManager.Instance.BallColorOverride);
    }

    [Fact]
    public void ReviewPromptShowsAtTheFirstCountThenEveryWaitCount()
    {
        var template = new GameObject("Rating").AddComponent<PopupRating>();
        ReviewManager.ReviewPopupFirstAppearanceWaitCount = 2;
        ReviewManager.ReviewPopupWaitCount = 3;
        var shownAt = new List<int>();
        for (var call = 1; call <= 8; call++)
        {
            if (ReviewManager.CheckAndShowReviewNag(template, "https://example.org/app") != null)
            {
                shownAt.Add(call);
            }
        }

        Assert.Equal(new[] { 2, 5, 8 }, shownAt);
    }

    [Fact]
    public void BackoffDoublesItsDelayUpToTheCapAndResets()
    {
        var runs = 0;
        var backoff = ExponentialBackoff.CreateExpBackoff(() => runs++, "load", 2f, 5f);
        backoff.Start();
        Run(1.9f);
        Assert.Equal(0, runs);
        Run(0.2f);
        Assert.Equal(1, runs);
        Assert.Equal(4f, backoff.NextDelay);

        backoff.Start();
        Assert.Equal(5f, backoff.NextDelay);
        backoff.Reset();
        Run(5f);
        Assert.Equal(1, runs);
        Assert.Equal(2f, backoff.NextDelay);
    }
}

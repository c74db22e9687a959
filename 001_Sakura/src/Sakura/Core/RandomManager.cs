/*
 * Wraps Unity's global Random so draws chain from a stored seed: each draw with overwriteSeed
 * reseeds Random from currentSeed, takes the value, then draws and stores the next seed, so the
 * sequence repeats from the same first seed.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using Sakura.Core.Tools;

namespace Sakura.Core
{
    public class RandomManager : Singleton<RandomManager>
    {
        [ReadOnly] public int currentSeed;
    
        public void Init()
        {
            // Millisecond is only 0 to 999, so there are at most a thousand starting seeds.
            currentSeed = System.DateTime.Now.Millisecond;
        }

        protected override void Start()
        {
            base.Start();
            Init();
        }

        public float Range(float min, float max, bool overwriteSeed = true)
        {
            float value = 0;

            if (overwriteSeed)
            Random.InitState(currentSeed);
    
            value = Random.Range(min, max);

            if (overwriteSeed)
            currentSeed = Random.Range(int.MinValue, int.MaxValue);
        
            return value;        
        }

        public int IntRange(int min, int max, bool overwriteSeed = true)
        {
            int value = 0;

            if (overwriteSeed)
            Random.InitState(currentSeed);
        
            // The integer Range excludes max, so IntRange(0, 3) yields 0, 1 or 2.
            value = Random.Range(min, max);

            if (overwriteSeed)
            currentSeed = Random.Range(int.MinValue, int.MaxValue);

            return value;
        }
    }
}

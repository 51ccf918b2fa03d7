/*
 * Deserializes the male and female boxer name lists from JSON text assets in Resources; the
 * constructor is the only place either property is set.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace wcbm
{
    public class CommonData
    {
        public BoxersNames MaleBoxersNames { get; private set; }
        public BoxersNames FemaleBoxersNames { get; private set; }

        public CommonData()
        {
            MaleBoxersNames = JsonConvert.DeserializeObject<BoxersNames>(Resources.Load<TextAsset>("MaleBoxersNames").ToString());
            FemaleBoxersNames = JsonConvert.DeserializeObject<BoxersNames>(Resources.Load<TextAsset>("FemaleBoxersNames").ToString());
        }
    }
}

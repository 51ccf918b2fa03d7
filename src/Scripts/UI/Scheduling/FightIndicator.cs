/*
 * Shows a fight-type icon on the schedule. Setup picks the sprite for the given FightType and dims
 * the image when the fight is in the past, and Awake caches the RectTransform for callers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class FightIndicator : MonoBehaviour
    {
        [SerializeField] private Image fightImage;
        [SerializeField] private Sprite dailyTournament;
        [SerializeField] private Sprite weeklyTournament;
        [SerializeField] private Sprite promotionTournament;
        [SerializeField] private Sprite championFight;
        [SerializeField] private Sprite qualifier;
        [SerializeField] private Sprite championship;

        [SerializeField] private Sprite namedTournament;
        public RectTransform SelfRect { get; private set; }

        private void Awake()
        {
            SelfRect = GetComponent<RectTransform>();
        }

        public void Setup(FightType fightType, bool isPast)
        {
            // Only lowers alpha to 0.25. A false isPast leaves the current colour as it is,
            // including any earlier dimming.
            if ( isPast)
            {
                var newColor = fightImage.color;
                newColor.a = 0.25f;
                fightImage.color = newColor;
            }
            // Exhibition and LocalMatch share the daily sprite. Any type not listed, such as None,
            // keeps the previous sprite.
            switch (fightType)
            {
                case FightType.WeeklyTournament:
                    fightImage.sprite = weeklyTournament;
                    break;
                case FightType.ChallengerTournament:
                    fightImage.sprite = promotionTournament;
                    break;
                case FightType.ChampionFight:
                    fightImage.sprite = championFight;
                    break;
                case FightType.Qualifier:
                    fightImage.sprite = qualifier;
                    break;
                case FightType.Championship:
                    fightImage.sprite = championship;
                    break;
                case FightType.Exhibition:
                case FightType.LocalMatch:
                    fightImage.sprite = dailyTournament;
                    break;
                case FightType.NamedTournament:
                    fightImage.sprite = namedTournament;
                    break;
            }
        }
    }
}

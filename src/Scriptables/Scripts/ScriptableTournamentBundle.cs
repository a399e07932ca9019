/*
 * Holds the visual and text configuration for one tournament, edited in the Unity inspector. It
 * holds sprites, colors, a collectible prefab, strings and nested configuration objects, grouped
 * by the screen that uses them. It has no behavior, so other code reads the public fields
 * directly. Instances are created from the Scriptables menu and listed in the tournament
 * collection assets.
 */
using BoardKings.GUI.Trial.Challenge.Configuration;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.GUI.Trial.Tournament.Configuration;
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Tournament Bundle Data")]
    public class ScriptableTournamentBundle : ScriptableObject
    {
        /// <summary>
        /// Identifier for this bundle; nothing here checks that it is filled in or unique across
        /// bundles.
        /// </summary>
        public string Id;
        
        /// <summary>
        /// Header only groups fields in the inspector. Unity stores each public field by its name,
        /// so renaming a field drops the value already saved in existing assets.
        /// </summary>
        [Header("CounterBar")]
        public Sprite CollectibleOutlinedSprite;
        public Color TimerBackgroundColor;
        public Color TimerTextColor;
        public GameObject CollectiblePrefab;

        [Header("Campaign UI")]
        public TournamentUIToggleVisualConfiguration ToggleConfigutation;
        public TournamentUICloseButtonVisualConfiguration CloseButtonConfiguration;
        public TournamentUIAppearenceAnimationConfiguration AppearenceAnimationConfiguration;

        public Color UIBackgroundColor;
        public Color DivColor;
        
        public Sprite HeaderSprite;
        public Sprite TitleSprite;
        public Sprite CollectibleSprite;
        public Sprite CollectibleFlatSprite;
        
        public Color UITimerEndsInTextColor;
        public Color UITimerTextColor;

        [Header("Leaderboard View")]
        public TournamentUILeaderboardListItemConfiguration LeaderboardItemConfiguration;

        public Color CurrentTournamentNameTextColor;
        public Color BalanceTextColor;
        
        public Color NotInLeaderboardHelpColor;
        public Sprite NotInLeaderboardHelpSprite;
        
        /// <summary>
        /// TextArea gives a multi-line box in the inspector; line breaks typed there stay in the
        /// string.
        /// </summary>
        [TextArea] public string NotInLeaderboardHelpText;

        [Header("Help View")]
        public TournamentActionInfoConfiguraration[] ActionsInfoConfiguraration;
        
        public Sprite BottomDescriptionSprite;
        public Color BottomDescriptionSpriteColor;
        
        public Color BottomDescriptionTextColor;
        public Color TopDescriptionTextColor;
        
        [TextArea] public string TopDescriptionText1;
        [TextArea] public string TopDescriptionText2;
        [TextArea] public string BottomDescriptionText;

        [Header("Prize View")] 
        public Sprite WinnerBackgroundSprite;
        public Color WinnerOutlineColor;
        public Color WinnerPositionTextColor;
        public Color WinnerNameColor;
        public Color WinnerResultBackgroundColor;
        public Color WinnerResultTextColor;
        public Color CompletedTournamentNameColor;
        public Color PrizeBackgroundColor;
        public Color PrizeTextColor;
        public Color LossMessageColor;
        
        [TextArea] public string LossMessage;
        
        [Header("Future Tournament View")] 
        
        public Color FutureTournamentNameColor;
        public Color FutureTournamentNameBackgroundColor;
        public Sprite FutureTournamentBackgroundImageSprite;
        
        [Header("Single Player Challenge View")]
        public SinglePlayerChallengeConfiguration SinglePlayerChallengeConfiguration;
    }
}

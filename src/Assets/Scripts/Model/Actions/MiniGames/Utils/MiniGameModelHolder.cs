 /*
  * Holds MiniGameToolData on a scene component together with a serializable set of boolean flags.
  * There is one flag for each named section, such as scenarios, reward, enemy, camera and UI. In
  * the editor, the component draws an icon half a unit above the progress anchor point whenever
  * that point is assigned.
  */
 using System;
 using UnityEngine;
 
 namespace MiniGames
 {
     [Serializable]
     public class UiFolds
     {
         public bool Scenarios;
         
         public bool Reward = false;
         public bool RewardLow = false;
         public bool RewardHigh = false;
         public bool RewardValues = false;

         public bool Enemy = false;
         public bool EnemyProgress = false;
         public bool EnemyTimer = false;
         public bool EnemyReplay = false;
         public bool EnemyDamage = false;
         public bool EnemyProgression = false;
         
         public bool Swithable = false;
         
         public bool GameTarget = false;
         
         public bool Camera = false;
         
         public bool Name = false;
         
         public bool GameTargetEndlessData = false;
         public bool PointerData = false;
         public bool ChoosePosesFold = false;
         public bool FlyData = false;
         
         public bool Shuffle = false;
         
         public bool Activators = false;
         
         public bool UI = false;
         public bool UiProcesingValues = false;
         
         public bool ActivatorsIds = false;
         
         public bool GameLevel;
         
         public bool ScenariosChooseOne;
         
         public bool ScenariosTimer;
         
         public bool IdleObject;
     }

     public class ToolMiniGameDataHolder : MonoBehaviour
     {
         public UiFolds Folds;
         /// <summary>
         /// The data is created inline, so the gizmo callback can read it on a newly added
         /// component.
         /// </summary>
         public MiniGameToolData Data = new MiniGameToolData();

         void OnDrawGizmos()
         {
             if (Data.UiPointProgress != null)
             {
                 // Gizmos.DrawIcon looks up the icon by name, and the Vector3.up offset keeps it
                 // from covering the anchor's own handle.
                 Gizmos.DrawIcon(Data.UiPointProgress.position + Vector3.up * 0.5f, "EnemyProgress");
             }
         }
     }
 }

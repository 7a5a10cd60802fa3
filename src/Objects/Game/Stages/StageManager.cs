/*
 * Owns the list of stages and the one currently on screen, and swaps stages in and out of the
 * graphics managers on request. Stages are built by successive Init calls, while ChangeStage,
 * ClearCurrentStage and ManageCurrentStage act on the current stage.
 */
using System.Collections.Generic;
using CatGame.Objects.Base;
using FlatRedBall.Graphics;

namespace CatGame.Objects.Game.Stages
{
    public sealed class StageManager
    {
        private static readonly StageManager mInstance = new StageManager();
        private bool mInit1 = false;
        private bool mInit2 = false;
        private bool mInit3 = false;

        public static StageManager Instance {
            get { return mInstance; }
        }

        private readonly List<Stage> mStages = new List<Stage>(16);
        private Stage mCurrentStage;

        private StageManager() {
        }

        /// <summary>
        /// Each call advances one step: the first only marks itself done, the second builds stages
        /// 0 to 9, the third inserts stages 10 to 13, and later calls do nothing.
        /// </summary>
        public void Init() {
            if (!mInit1) {
                mInit1 = true;
                return;
            }

            if (!mInit2) {
                for (int i = 0; i < 9; i++) {
                    mStages.Add(new Stage(i, "cracked_up"));
                }
                mStages.Add(new Stage(9, "sunrise"));
                mInit2 = true;
                return;
            }

            if (!mInit3) {
                // Inserting at indexes 9 to 12 pushes the sunrise stage to index 13, leaving 14
                // stages.
                mStages.Insert(9, new Stage(10, "cracked_up"));
                mStages.Insert(10, new Stage(11, "cracked_up"));
                mStages.Insert(11, new Stage(12, "cracked_up"));
                mStages.Insert(12, new Stage(13, "cracked_up"));
                mInit3 = true;
            }
        }

        /// <summary>
        /// stageNr is a list index, so after all three inits ChangeStage(13) picks the stage built
        /// as 9; an index outside the list throws.
        /// </summary>
        public void ChangeStage(int stageNr, List<Layer> layers) {

            if (mStages[stageNr] != null) {
                if (mStages[stageNr] != mCurrentStage) {

                    if (mCurrentStage != null) {
                        mCurrentStage.ResetStars();
                        mCurrentStage.RemoveFromManagers();
                    }

                    mCurrentStage = mStages[stageNr];
                    mCurrentStage.AddToManagers(layers);

                } else {
                    mCurrentStage.ResetStars();
                }

            }
        }

        public void ClearCurrentStage() {
            if (mCurrentStage != null) {
                mCurrentStage.ResetStars();
                mCurrentStage.RemoveFromManagers();
                mCurrentStage = null;
            }
        }

        public void ManageCurrentStage() {
            if (mCurrentStage != null) {
                mCurrentStage.ManageAll();
            }
        }
 

        public Stage CurrentStage {
            get { return mCurrentStage; }
        }

        public int StageCount {
            get { return mStages.Count; }
        }
    }
}

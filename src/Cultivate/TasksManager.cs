/*
 * Keeps a running sum per task target in a shared singleton; PlayerDidThis adds each amount to
 * that target's sum.
 */
using System.Collections.Generic;

namespace Cultivate
{
    public enum TaskTarget
    {
        None,
        BuildLivingAllFurniture,
        BuildBedAllFurniture,
        BuildDiningAllFurniture,
        BuildBathAllFurniture,
        BuildStudyAllFurniture
    }

    /// <summary>
    /// Counts what the player did toward each task target.
    /// </summary>
    public class TasksManager
    {
        private static TasksManager _instance;
        public static TasksManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TasksManager();
                }
                return _instance;
            }
        }

        public Dictionary<TaskTarget, int> progress = new Dictionary<TaskTarget, int>();

        public void PlayerDidThis(TaskTarget target, int amount, int id)
        {
            int done;
            // TryGetValue sets done to 0 for a target not yet seen, so the first call stores
            // amount alone; calls with 3 then 2 leave 5.
            progress.TryGetValue(target, out done);
            progress[target] = done + amount;
        }
    }
}

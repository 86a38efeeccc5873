using System.Collections.Generic;

namespace Cultivate
{
    /// <summary>
    /// Keeps the guide hints' state: the step each hint has reached, and which Once hints
    /// have been shown. Once hints show a single time; Start hints recycle to step 0.
    /// </summary>
    public class UIGuildNotify
    {
        private static UIGuildNotify _instance;
        public static UIGuildNotify Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIGuildNotify();
                }
                return _instance;
            }
        }

        public enum Type
        {
            Once,
            Start
        }

        public Dictionary<string, int> steps = new Dictionary<string, int>();
        public List<int> shownOnce = new List<int>();

        public void OnStart(Type type, int id)
        {
            if (type == Type.Once && shownOnce.Contains(id))
            {
                return;
            }
            steps[type + ":" + id] = 0;
        }

        public void OnEnd(Type type, int id, int step)
        {
            steps[type + ":" + id] = step;
        }

        public void Reset_Recycle(int id)
        {
            OnEnd(Type.Start, id, 0);
        }

        /// <summary>
        /// Shows a started Once hint that stands at the step, a single time.
        /// </summary>
        public void Check_Once(int id, int step)
        {
            int current;
            if (steps.TryGetValue(Type.Once + ":" + id, out current) && current == step && !shownOnce.Contains(id))
            {
                shownOnce.Add(id);
                steps.Remove(Type.Once + ":" + id);
            }
        }
    }

    public interface IPurchase
    {
        void PurchaseSuccess();
        void PurchaseFailed();
    }
}

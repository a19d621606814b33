using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// The order in which the entry form's Next and Back buttons step through its panels, and
    /// the panel shown now. Adding or removing names keeps the current place on the same name.
    /// </summary>
    public class NavigationHistory
    {
        private readonly List<string> items = new List<string>();
        private int current;

        /// <summary>
        /// Appends the name unless it is already held.
        /// </summary>
        public void AddItem(string name)
        {
            if (!items.Contains(name))
            {
                items.Add(name);
            }
        }

        /// <summary>
        /// Removing the current name moves the place onto the name that followed it, or onto the
        /// last one when it was the last.
        /// </summary>
        public void RemoveItem(string name)
        {
            int index = items.IndexOf(name);
            if (index == -1)
            {
                return;
            }
            items.RemoveAt(index);
            if (index < current || current == items.Count && current > 0)
            {
                current--;
            }
        }

        public string MoveForward()
        {
            if (current < items.Count - 1)
            {
                current++;
            }
            return Current();
        }

        public string MoveBack()
        {
            if (current > 0)
            {
                current--;
            }
            return Current();
        }

        public bool IsAtStart()
        {
            return current == 0;
        }

        public bool IsAtEnd()
        {
            return current >= items.Count - 1;
        }

        private string Current()
        {
            return items.Count == 0 ? string.Empty : items[current];
        }
    }
}

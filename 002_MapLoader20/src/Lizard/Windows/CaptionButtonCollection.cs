/*
 * Keeps CaptionButton items in a CollectionBase list; Add is its only typed insert.
 */
using System.Collections.Generic;

namespace Lizard.Windows
{
    public class CaptionButtonCollection : System.Collections.CollectionBase
    {
        public void Add(CaptionButton button)
        {
            this.List.Add(button);
        }
    }
}

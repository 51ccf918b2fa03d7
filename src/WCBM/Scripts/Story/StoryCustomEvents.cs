/*
 * Pairs a custom story event with a day count; [Serializable] lets Unity store it as a field of
 * other serialized objects.
 */
using System;

namespace wcbm
{
    [Serializable]
    public class StoryCustomEvents
    {
        public CustomEvents storyEvent;
        public int days;
    }
}

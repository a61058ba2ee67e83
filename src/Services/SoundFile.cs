/*
 * Pairs a sound file name with a duration.
 */
using System;

namespace Core.Services
{
    public class SoundFile
    {
        public string Filename { get; set; }
        public TimeSpan Duration { get; set; }

    }
}

using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Plays the sound an output element is set to play when it has handled a package: a .wav
    /// file by its path, or else a Windows system sound by its name (Asterisk, Beep, Exclamation,
    /// Hand, Question). Anything else, and any failure, plays nothing.
    /// </summary>
    public static class SoundPlayerHelper
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SoundPlayerHelper));

        public static void PlaySoundWavOrSystemSound(string sound)
        {
            if (string.IsNullOrWhiteSpace(sound))
                return;
            try
            {
                if (File.Exists(sound))
                {
                    using (var player = new SoundPlayer(sound))
                        player.Play();
                    return;
                }

                var systemSound = typeof(SystemSounds).GetProperties(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(p => string.Equals(p.Name, sound.Trim(), StringComparison.OrdinalIgnoreCase))
                    ?.GetValue(null) as SystemSound;
                systemSound?.Play();
            }
            catch (Exception e)
            {
                _logger.Warn("Cannot play sound " + sound + ": " + e.Message);
            }
        }
    }
}

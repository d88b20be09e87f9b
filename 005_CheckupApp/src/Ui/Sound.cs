using System.Media;

namespace Checkup.App.Ui;

/// <summary>Звуки программы.</summary>
public static class Sound
{
    /// <summary>Тревога: процессор у предела или тест остановлен автостопом.</summary>
    public static void Alarm() => SystemSounds.Hand.Play();
}

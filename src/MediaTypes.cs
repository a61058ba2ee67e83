namespace Core
{
    /// <summary>
    /// What PostMediaAsync uploads: AudioWav goes as audio/wav, ImagePng as image/png.
    /// </summary>
    public enum MediaTypes
    {
        AudioWav,
        ImagePng,
    }
}

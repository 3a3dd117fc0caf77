namespace Dorrefen
{
    /// <summary>
    /// Width and height in pixels that an atlas texture is expected to have.
    /// </summary>
    public class TextureSize
    {
        public int width;
        public int height;

        public TextureSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}

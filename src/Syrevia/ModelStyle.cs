namespace Syrevia
{
    // Style of ModalPanel; only the default look is used.
    public enum ModelStyle
    {
        DEFAULT
    }
}

namespace CyneVel
{
    /// <summary>
    /// The project has (true) or has no (false) changes to be saved.
    /// </summary>
    public delegate void NeedToSaveEventHandler(bool needToSave);
}

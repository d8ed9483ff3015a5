// Stands in for MediaPickerBridge, the media picker plug-in (the app only declares a field of this type).
public class MediaPickerBridge
{
}

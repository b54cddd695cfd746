/// <summary>
/// Which buttons Show offers: ok alone, or yes and no.
/// </summary>
public enum AVMsgBoxType { OK, YES_NO }

/// <summary>
/// The button a dialog was answered with, given to its callback.
/// </summary>
public enum AVMsgBoxResponse { YES, NO, OK }

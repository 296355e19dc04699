// A room item whose click posts a notification (enter combat, open the bonfire, change zone...) with its data,
// the item itself being the notification's sender.
using static Tools.NtfUtils;

public class BasicRoomItem : BaseRoomItem
{
    [UnityEngine.SerializeField] private string _clickNotification = "";
    private object _clickData;

    public void SetClickData(string notification, object data)
    {
        _clickNotification = notification;
        _clickData = data;
    }

    public void SetClickData(object data) => _clickData = data;

    protected override void OnItemClicked()
    {
        if (string.IsNullOrEmpty(_clickNotification)) return;

        notifications?.PostNotification(_clickNotification, this, _clickData);
    }
}

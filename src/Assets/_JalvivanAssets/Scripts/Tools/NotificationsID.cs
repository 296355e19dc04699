// A notification's name as a value: made from the string names in Tools.Utils and posted as that string.
public readonly struct NotificationsID
{
    public string Name { get; }

    public NotificationsID(string name)
    {
        Name = name;
    }

    public static implicit operator NotificationsID(string name)
    {
        return new NotificationsID(name);
    }

    public static implicit operator string(NotificationsID id)
    {
        return id.Name;
    }
}

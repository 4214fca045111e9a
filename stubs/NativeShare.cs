// Stand-in for the NativeShare plug-in: prints what the device's share sheet would get.
using UnityEngine;

public class NativeShare
{
    string file, subject, text;

    public NativeShare AddFile(string filePath)
    {
        file = filePath;
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share() => Debug.Log("Share sheet: " + file + " | " + subject + " | " + text);
}

/*
 * Checks the registration side: the PwdManager cipher round trip, refusal of a wrong code in scene
 * 0, and deletion of the stored code by key presses.
 */
using UnityEngine;
using Xunit;

public class RegistrationTests
{
    [Fact]
    public void EncryptionRoundTripsAndForeignTextDecryptsToNull()
    {
        string cipher = PwdManager.Encryption("panel settings 42");
        Assert.NotEqual("panel settings 42", cipher);
        Assert.Equal("panel settings 42", PwdManager.Decryption(cipher));
        // Text that is not a cipher must decrypt to null rather than throw.
        Assert.Null(PwdManager.Decryption("not a cipher text"));
    }

    [Fact]
    public void WrongCodeIsRefusedAndSceneOneIsNotLoaded()
    {
        Host.Load(0);
        Host.Do("type RegistrationManagement/chekPanel/inputField WRONG-CODE", "click RegistrationManagement/chekPanel/sureBtn", "wait 0.2");
        // The entered code is stored even though it is refused.
        Assert.Equal("WRONG-CODE", PlayerPrefs.GetString("REGISTRATION_CODE"));
        // Refusal means scene 1 never loads, so CanvasUIRoot is absent and the check panel stays.
        Assert.Null(GameObject.Find("CanvasUIRoot"));
        Assert.NotNull(GameObject.Find("chekPanel"));
    }

    [Fact]
    public void KeysDAndRDeleteTheStoredRegistration()
    {
        Host.Load(0);
        PlayerPrefs.SetString("REGISTRATION_CODE", "stored");
        Host.Do("key D R", "wait 0.1");
        // GetString returns an empty string for a deleted key, so the empty result shows the code
        // was removed.
        Assert.Equal("", PlayerPrefs.GetString("REGISTRATION_CODE"));
    }
}

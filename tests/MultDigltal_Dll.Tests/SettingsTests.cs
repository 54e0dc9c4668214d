/*
 * Checks the settings file and the serial settings: reading the coefficient fails with no file or
 * with broken XML, and works after saveXML or a hand-written file; serial text fields become port
 * settings only when every field is filled.
 */
using System.IO;
using System.IO.Ports;
using MultDigltal_Dll_Space;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Relative path, so it resolves in the working directory; the test relies on saveXML and
    /// Getcoeff using this same file.
    /// </summary>
    const string FileName = "SaveMangerClass.xml";

    [Fact]
    public void SettingsFileIsSavedAndRead()
    {
        MultDigltal_Dll dll = new MultDigltal_Dll();
        double dcoeff = 0;
        File.Delete(FileName);
        Assert.False(dll.Getcoeff(ref dcoeff));

        dll.saveXML();
        Assert.True(dll.Getcoeff(ref dcoeff));
        // 0.5 is what saveXML writes from a fresh instance.
        Assert.Equal(0.5, dcoeff);

        File.WriteAllText(FileName, "<SaveMangerClass><dcoeff>0.1</dcoeff></SaveMangerClass>");
        Assert.True(dll.Getcoeff(ref dcoeff));
        Assert.Equal(0.1, dcoeff);

        // Truncated XML makes Getcoeff return false rather than throw.
        File.WriteAllText(FileName, "<SaveMangerClass><dcoeff>");
        Assert.False(dll.Getcoeff(ref dcoeff));
        File.Delete(FileName);
    }

    [Fact]
    public void SerialSettingsNeedEveryField()
    {
        string baud = "9600", stopBit = "2", checkBit = "Even", dataBit = "7", blank = "";
        Assert.True(SerialPortSource.TransferData(ref baud, ref stopBit, ref checkBit, ref dataBit));
        Assert.Equal(9600, SerialPortSource.BauValue);
        Assert.Equal(StopBits.Two, SerialPortSource.StopBit);
        Assert.Equal(Parity.Even, SerialPortSource.CheckBit);
        Assert.Equal(7, SerialPortSource.DataBit);

        // A blank parity field, and below it a blank baud, are each refused.
        Assert.False(SerialPortSource.TransferData(ref baud, ref stopBit, ref blank, ref dataBit));
        Assert.False(SerialPortSource.TransferData(ref blank, ref stopBit, ref checkBit, ref dataBit));
    }
}

/*
 * Checks that Form1 encrypts the servers file when it closes and decrypts it when it starts again,
 * answering each key dialog through Harness handlers that type a key and press OK. Answers are
 * used in the order given, and Captions lists each dialog and message box seen.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AutoAlert;
using Xunit;

namespace AutoAlert.Tests
{
	public class EncryptionTests : IDisposable
	{
		private Harness H = new Harness();
		private byte[] BeforeRightKey;

		public EncryptionTests()
		{
			H.WriteFiles(2, "localhost", "Local Host\nlocalhost\n");
		}

		public void Dispose()
		{
			H.Dispose();
		}

		private void EnterKey(Form Dialog)
		{
			BeforeRightKey = File.ReadAllBytes("Servers.txt");
			// Eight ASCII characters, the length a DES key needs.
			Harness.SetText(Dialog, "txtKey", "k3y.Text");
			Harness.Click(Dialog, "btnOK");
		}

		private void EnterShortKey(Form Dialog)
		{
			// Five bytes is too short, so encryption throws.
			Harness.SetText(Dialog, "txtKey", "short");
			Harness.Click(Dialog, "btnOK");
		}

		private void EnterWrongKey(Form Dialog)
		{
			// Eight bytes, so DES accepts it and only decryption fails.
			Harness.SetText(Dialog, "txtKey", "wrongkey");
			Harness.Click(Dialog, "btnOK");
		}

		[Fact]
		public void EncryptedOnSaveAndDecryptedAtStart()
		{
			Form1 Main = H.Start();
			Harness.Set(Main, "Encrypt", true);
			H.Answer(new DialogHandler(EnterKey));
			Main.Close();
			byte[] Encrypted = File.ReadAllBytes("Servers.txt");
			Assert.DoesNotContain("localhost", System.Text.Encoding.ASCII.GetString(Encrypted));

			H.Answer(new DialogHandler(EnterWrongKey));
			H.Answer(new DialogHandler(EnterKey));
			Main = H.Start();
			Assert.Equal(new object[] { "Encryption Key", "Decrypt Servers File", "Decryption Error", "Decrypt Servers File" }, H.Captions.ToArray());
			// The file was still the encrypted one when the right key was typed, so the failed
			// attempt left it untouched.
			Assert.Equal(Encrypted, BeforeRightKey);
			Assert.Equal("localhost", H.Item("Local Host").SubItems[1].Text);
			Assert.Equal("k3y.Text", Harness.Get(Main, "Key"));
		}

		[Fact]
		public void WeakKeyLeavesTheFilePlain()
		{
			Form1 Main = H.Start();
			Harness.Set(Main, "Encrypt", true);
			H.Answer(new DialogHandler(EnterShortKey));
			Main.Close();
			Assert.Equal(new object[] { "Encryption Key", "Encryption Error" }, H.Captions.ToArray());
			Assert.Equal("Local Host\nlocalhost\n", File.ReadAllText("Servers.txt").Replace("\r", ""));
		}
	}
}

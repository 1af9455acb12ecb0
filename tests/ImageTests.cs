using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using SkiaSharp;
using UnityEngine;
using Xunit;

// Job 15 (image/PDF export) on the host's scene: the licensed start stops at the check, the
// export is run behind it. Pictures are read top row first; the render's rows count from the
// bottom, so the earliest time span is the top row and the lowest pitch the bottom line of a row.
public class ImageTests
{
	static SceneBuilder Strip(int size, float length, params (int pitch, float time)[] notes)
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager.currentStripSize = scene.audioManager.currentStrip.stripSize = size;
		scene.touchManager.setLayoutStripSize(false, false);
		scene.audioManager.currentStrip.stripLength = length;
		foreach (var n in notes)
			scene.audioManager.currentStrip.noteArray.Add(new Note { pitch = n.pitch, time = n.time, isSharpNote = scene.audioManager.isSharp(n.pitch, size) });
		return scene;
	}

	static SKBitmap Export(SceneBuilder scene, string name)
	{
		scene.Run(scene.audioManager.SavePNG(name), 20);
		return SKBitmap.Decode(Path.Combine(TestScene.SaveFolder, name + ".jpg"));
	}

	static bool Dark(SKBitmap image, int x, int y) => image.GetPixel(x, y).Red < 80;
	static bool Light(SKBitmap image, int x, int y) => image.GetPixel(x, y).Red > 180;

	[Fact]
	public void SavePNG_Strip15_JpegWithTwoRowsAndNoteStamps_PdfAtPrintSizeOpened()
	{
		SceneBuilder scene = Strip(15, 52, (0, 1), (1, 3), (24, 30), (0, 26));
		TouchManager tm = scene.touchManager;
		tm.StartCoroutine(tm.SavePNGNow());
		Engine.Frame();
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button2.transform);
		Engine.Frames(3);
		Assert.Equal("Exporting requires valid registration, see fenberen.com", tm.statusText.text);
		Assert.False(File.Exists(Path.Combine(TestScene.SaveFolder, "Tune.jpg")));

		SKBitmap image = Export(scene, "Tune");
		Assert.Equal((2868, 2 * 248), (image.Width, image.Height));
		// top row: times 0-26 at 96 px a unit from x 220; pitch 0 and its sharp 1 on the bottom line
		Assert.True(Dark(image, 316, 207) && Dark(image, 508, 207) && Dark(image, 2716, 207));
		Assert.True(Light(image, 316, 195) && Light(image, 436, 207) && Light(image, 604, 207));
		// bottom row: time 30 at the top line; the note at 26 repeated as a grey stamp at x 220
		Assert.True(Dark(image, 604, 248 + 39) && Light(image, 604, 248 + 207));
		Assert.InRange(image.GetPixel(220, 248 + 207).Red, 100, 160);

		string pdf = Path.Combine(TestScene.SaveFolder, "Tune.pdf");
		Assert.Equal("file://" + pdf, Application.lastOpenedURL);
		var page = PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Pages[0];
		Assert.Equal(478.0, page.Width.Millimeter, 1);
		Assert.Equal(496 / 6.0, page.Height.Millimeter, 1);
	}

	[Fact]
	public void SavePNG_Strip20_TwoRowsOf46Units_SharpAbove34OnTheTopLine()
	{
		SceneBuilder scene = Strip(20, 93, (0, 1), (35, 47));
		SKBitmap image = Export(scene, "Long");
		Assert.Equal((4762, 846), (image.Width, image.Height));
		Assert.True(Dark(image, 316, 845 - 423 - 37));
		// time 47 is 47.5 on the 46.5-unit grid: second row, x = 1 * 96 + 220
		Assert.True(Dark(image, 316, 845 - 385) && Light(image, 316, 845 - 37));

		// notes in the last half unit of the strip: 52.25 is 52.75 on the grid, x = 6.25 * 96 + 220
		Assert.True(Dark(Export(Strip(20, 52.5f, (0, 52.25f)), "End"), 820, 845 - 37));
		// 46.25 is past the first row's 46 units: a second row, x = 0.25 * 96 + 220
		image = Export(Strip(20, 46.5f, (0, 46.25f)), "Row");
		Assert.Equal(846, image.Height);
		Assert.True(Dark(image, 244, 845 - 37));
	}

	[Fact]
	public void PngNote_PitchLinesPerSize_SharpsOnTheirNaturals()
	{
		AudioManager am = TestScene.Start().audioManager;
		Assert.Equal(new float[] { 1, 1, 13, 37, 49, 169, 169 }, new[] { 0, 1, 2, 6, 7, 24, 25 }.Select(p => am.pngNote(p, 15)));
		Assert.Equal(new float[] { 0, 0, 19, 129, 348, 348 }, new[] { 0, 1, 2, 12, 33, 35 }.Select(p => am.pngNote(p, 20)));
		Assert.Equal(new float[] { 12, 348, 11, 352 }, new[] { am.pngNote(1, 30), am.pngNote(29, 30), am.pngNote(1, 33), am.pngNote(32, 33) });
	}
}

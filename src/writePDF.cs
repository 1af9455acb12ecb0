using UnityEngine;
using System.Collections;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

[System.Serializable]
public class writePDF : MonoBehaviour
{
	public string filenamer;
	public string imagepath;
	public string filepath;
	public byte[] imagebytes;
	public int texwidth;
	public int texheight;
	public int stripsize;
	public int numstripsinimage;

	// The strip image on one page of its own size, at 6 pixels to the millimetre: a 15-note row
	// of 248 pixels prints 41 mm wide and a 20-note row of 423 pixels 70 mm, as their paper strips.
	public virtual IEnumerator createPDF(){
		string pdfpath = filepath + filenamer + ".pdf";
		PdfDocument document = new PdfDocument();
		PdfPage page = document.AddPage();
		page.Width = XUnit.FromMillimeter(texwidth / 6.0);
		page.Height = XUnit.FromMillimeter(texheight / 6.0);
		XGraphics gfx = XGraphics.FromPdfPage(page);
		XImage image = XImage.FromStream(new MemoryStream(imagebytes));
		gfx.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
		gfx.Dispose();
		document.Save(pdfpath);
		document.Close();
		Application.OpenURL("file://" + pdfpath);
		yield break;
	}
}

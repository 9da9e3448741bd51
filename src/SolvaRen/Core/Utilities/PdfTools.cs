using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

using CyroRel.Core;

using ZedGraph;

namespace SolvaRen.Core.Utilities
{
  public class PdfTools
  {
    public PdfTools()
    {

    }

    /// <summary>
    /// Single-pane convenience overload; wraps the pane in a one-element array.
    /// </summary>
    public void ConvertPaneToPdf(GraphPane objPaneToConvert, string strTargetFilename)
    {
      GraphPane[] objPanes = new GraphPane[1];
      objPanes[0] = objPaneToConvert;

      ConvertPaneToPdf(objPanes, strTargetFilename);
    }

    public void ConvertPaneToPdf(GraphPane[] panesToConvert, string targetFilename)
    {
      // Backslashes are doubled in the logged file name.
      Logger.WriteLine(string.Format("Converting GraphPane object to pdf file: '{0}'", targetFilename.Replace(@"\", @"\\")));

      //
      //the new PDF-file
      //
      FileStream fs = null;
      try
      {
        fs = new FileStream(targetFilename, FileMode.Create);
      }
      catch (Exception ex)
      {
        string strTmp = string.Format("Failed to create file '{0}'. Failed because: {1}", targetFilename, ex.Message);
        Logger.WriteLine(strTmp.Replace(@"\", @"\\"));
        // A file that cannot be created ends the export here; the caller gets the exception.
        throw;
      }

      try
      {
        //
        //Open a document-object (ITextSharp)
        //
        Document document = new Document();
        PdfWriter writer = PdfWriter.GetInstance(document, fs);

        // Must precede Open(): iTextSharp fixes the first page's size when the document opens, so
        // setting it later would leave that page portrait A4.
        document.SetPageSize(PageSize.A4.Rotate());

        document.Open();

        foreach (GraphPane objPane in panesToConvert)
        {
          //
          //Have the GraphPane Draw itself to a Bitmap object
          //
          System.Drawing.Bitmap bitmap = objPane.GetImage(700, 520, 30);
          MemoryStream png = new MemoryStream();
          bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
          iTextSharp.text.Image chart = iTextSharp.text.Image.GetInstance(png.ToArray());
          chart.Alignment = iTextSharp.text.Image.MIDDLE_ALIGN | iTextSharp.text.Image.TEXTWRAP;

          document.Add(chart);
          bitmap.Dispose();

          chart = null;
        }

        //
        //close
        //
        document.Close();
        document = null;

        fs.Close();
        fs.Dispose();
        fs = null;
      }
      finally
      {
        // Releases the file when the export fails part-way; a second Dispose does nothing.
        if (fs != null) fs.Dispose();
      }
    }
  }
}

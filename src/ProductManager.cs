/*
 * Singleton keeping four product ids paired by index with PDF file names, a title list, the
 * selected product index and a per-product transition map. GetPDF builds its id-to-PDF map lazily
 * on the first lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductManager : PgSingleton<ProductManager>
{
    private string[] ids = new string[] { "com.telnefen.groundmat.mat01", "com.telnefen.groundmat.mat02", "com.telnefen.groundmat.mat03", "com.telnefen.groundmat.mat04" };
    //每个产品的封面图的名字
    private string[] titles = new string[] { "shouye_moshi1" };
    //pdf文件名称
    private string[] pdfs = new string[] { "matGlobal_land.pdf", "matGlobal_sky.pdf", "matGlobal_ocean.pdf", "matGlobal_vehicles.pdf" };

    /// <summary>
    /// Returns the array itself, so changes made by a caller also change the manager's ids.
    /// </summary>
    public string[] IDs
    {
        get
        {
            return ids;
        }
    }

    public string[] Titles
    {
        get
        {
            return titles;
        }
    }
    //当前点击的产品的索引
    public int CurrentBookIndex = -1;

    public bool ProductDataReceived = false;
    public string IPAddress = string.Empty;
    public Dictionary<string, bool> TransitionsDict = new Dictionary<string, bool>();

    /// <summary>
    /// Only the first value added for a pid is kept, and later calls with the same pid are ignored.
    /// </summary>
    public void AddTransition(string pid, bool done)
    {
        if (!TransitionsDict.ContainsKey(pid))
        {
            TransitionsDict.Add(pid, done);
        }
    }

    public Dictionary<string, string> PDFDict = new Dictionary<string, string>();
    /// <summary>
    /// Pairs ids[i] with pdfs[i], so pdfs needs at least as many entries as ids.
    /// </summary>
    private void InitDict()
    {
        for (int i = 0; i < ids.Length; i++)
        {
            string id = ids[i];
            if (!PDFDict.ContainsKey(id))
            {
                PDFDict.Add(id, pdfs[i]);
            }
        }
    }

    public string GetPDF(string id)
    {
        // The map is built only while it is still empty.
        if (PDFDict.Count == 0)
        {
            InitDict();
        }

        if (PDFDict.ContainsKey(id))
            return PDFDict[id];
        // An unknown id gives an empty string.
        return string.Empty;
    }
}

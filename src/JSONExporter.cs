/*
 * Writes a JSON summary of area measurements for the current scene, but only while the preview is
 * shown. It reads AreasInStoreys from the preview's storeys and builds two arrays.
 * AreaNameCalculation lists every shown area with its metric total, and LayerNameCalculation lists
 * each shown layer with its total and the names of its areas. The file goes to Export/<scene
 * name>/<scene name>.json under the scenes folder, and exportFilePath is set only when that write
 * succeeds.
 */
using UnityEngine;
using SimpleJSON;
using Walkthrough2D;
using Walkthrough2D.Preview;
using Walkthrough2D.AreaModule;

public static class JSONExporter
{
    /// <summary>
    /// Keeps its previous value when nothing is written; the catch resets it to empty after a
    /// failed write.
    /// </summary>
    public static string exportFilePath = string.Empty;

    public static void ExportJSON()
    {
        var path = string.Format(CameraController.GetScenesFolder() + "/");
        var filename = CameraController.self.sceneName;
        var savePath = path + ScreenshotHandler.EXPORT_PATH + filename + "/";
        // The directory is created before the preview checks, so it exists even when the method
        // returns early.
        ScreenshotHandler.CreateExportDirectory(filename);

        var w2dStructure = MainSystem.shared.w2dStructure;

        var isOnPreviewMode = MainSystem.shared.preview.isOnPreviewMode;
        var previewStructure = w2dStructure as PreviewStructure;

        if (isOnPreviewMode == false || previewStructure == null)
            return;

        var areaStoreys = AreasInStoreys.FindFrom(previewStructure.storeyStructures);
        
        JSONObject root = new JSONObject();
        JSONArray areaEntries = new JSONArray();
        JSONArray layerEntries = new JSONArray();
        int layerCount = areaStoreys.showableLayers.Length;
        float totalArea = 0f;
        for (int i = 0; i < layerCount; i++)
        {
            string shownName = areaStoreys.showableLayers[i].shownName;
            totalArea += areaStoreys.showableAreas[i].totalArea;
           
            foreach (var filteredArea in areaStoreys.GetAreasToShow(shownName))
            {
                JSONObject areaEntry = new JSONObject();
                areaEntry.Add("AreaName", filteredArea.sourceArea.areaName);

                // N2 gives two decimals with group separators in the current culture; for example,
                // 1234.5 becomes 1,234.50.
                string roundedString = string.Format("{0:N2}", filteredArea.convertibleTotal.metricValue);
                areaEntry.Add("AreaValue", roundedString);

                areaEntries.Add(areaEntry);
            }
        }

        for (int i = 0; i < layerCount; i++)
        {
            string shownName = areaStoreys.showableLayers[i].shownName;
            float areaTotal = areaStoreys.showableLayers[i].totalArea;
            var filteredAreas = areaStoreys.GetAreasToShow(shownName);
            
            JSONObject layerEntry = new JSONObject();
            layerEntry.Add("LayerName", shownName);

            string roundedString = string.Format("{0:N2}", areaTotal);
            layerEntry.Add("LayerValue", roundedString);

            JSONArray filteredNames = new JSONArray();
            foreach(var filteredArea in filteredAreas)
            {
                filteredNames.Add("", filteredArea.sourceArea.areaName);
            }
            layerEntry.Add("AreaNames", filteredNames);

            layerEntries.Add(layerEntry);
        }

        root.Add("LayerNameCalculation", layerEntries);
        root.Add("AreaNameCalculation", areaEntries);

        string JSONFileWithExtension = string.Format("{0}.json", filename);
        string jsonFilePath = savePath + JSONFileWithExtension;

        // Nothing is written when the summed total of all shown areas is zero, for instance when
        // there are no layers.
        bool isValid = totalArea > 0f;

        try
        {
            if (isValid)
            {
                System.IO.File.WriteAllText(jsonFilePath, root.ToString());
                exportFilePath = jsonFilePath;
            }
        }
        catch (System.Exception e)
        {
            exportFilePath = string.Empty;
            Debug.LogError("Something went wrong on writing the " + JSONFileWithExtension + ": " + e.Message);
        }
    }
}

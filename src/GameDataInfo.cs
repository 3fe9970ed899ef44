/*
 * Builds a serializable summary of a GameData entry, copying its date, file name and area type
 * alongside an index supplied by the caller.
 */
using System;

[Serializable]
public class GameDataInfo
{
    public int _index;

    public string _name;

    public string _date;

    public GameAreaType _area;

    public string GetAreaName()
    {
        if (TransferManager.Instance != null)
        {
            return TransferManager.Instance.GetGameAreaName(this._area);
        }
        // Without a TransferManager instance the area name falls back to an empty string.
        return string.Empty;
    }

    public static GameDataInfo CreateInstance(GameData data, int index)
    {
        return new GameDataInfo
        {
            _index = index,
            _date = data.date,
            _name = data.fileName,
            _area = data.areaType
        };
    }
}

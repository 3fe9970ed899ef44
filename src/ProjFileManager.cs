using UnityEngine;

/// <summary>
/// Holds the project's fixed data files, loaded once on first use.
/// </summary>
public class ProjFileManager
{
    static ProjFileManager instance;

    public static ProjFileManager Instance
    {
        get
        {
            if (instance == null)
                instance = new ProjFileManager();
            return instance;
        }
    }

    public FixedDataManager fixedDataMar { get; private set; }

    ProjFileManager()
    {
        fixedDataMar = Resources.Load<FixedDataManager>("FixedDataManager");
    }
}

/*
 * Reads and writes UTF-8 text files, creating the parent directory before each access; a failed
 * read gives an empty string, a failed write gives false, and both are logged as warnings.
 */
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// File系统的工具类
/// </summary>
public static class FileUtils
{
   
	/// <summary>
	/// 读文本文件
	/// </summary>
	public static string ReadAllText(string url)
	{
		// This runs even for reads, so reading a path in a missing folder leaves that folder
		// created.
		CreateDirectory(url);
		string s = string.Empty;
		if (File.Exists(url))
		{
			try
			{
				s = File.ReadAllText(url, Encoding.UTF8);
			}
			catch (System.Exception ex)
			{
				s = string.Empty;
				Debug.LogWarning(ex.Message);
			}
		}
		return s;
	}
	/// <summary>
	///写入文本文件,强制写入
	/// </summary>
	public static bool WriteAllText(string url, string s)
	{
		CreateDirectory(url);
		DeleteFile(url);
		try
		{
			File.WriteAllText(url, s, Encoding.UTF8);
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning(ex.Message);
			return false;
		}
		return true;
	}

	/// <summary>
	/// 在不存在dir的情况下直接创建dir
	/// </summary>
	public static void CreateDirectory(string url)
	{
		string dir = Path.GetDirectoryName(url);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
	}

	/// <summary>
	/// 获取dir下所有文件的url
	/// </summary>
	public static string[] GetFiles(string dir, string extend)
	{
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		// extend is used as a search pattern such as *.txt; a directory created just above gives
		// an empty array.
		return Directory.GetFiles(dir, extend);
	}

	/// <summary>
	/// 删除文件
	/// </summary>
	public static void DeleteFile(string url)
	{
		if (File.Exists(url))
		{
			File.Delete(url);
		}
	}
}

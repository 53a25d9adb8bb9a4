using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;

/// <summary>
/// Both overloads return null on any exception after writing its message to the console, so callers
/// must check for null.
/// </summary>
public class FileLoader
{
  /// <summary>
  /// Loads a file (.txt, .csv, etc) and returns a List<string> containing each line.
  /// </summary>
  public static List<string> Load(string fileName)
  {
    try
    {
      string line;
      // The file is decoded with the platform default encoding.
      StreamReader reader = new StreamReader(fileName, Encoding.Default);
      List<string> res = new List<string>();
      using (reader)
      {
        do
        {
          line = reader.ReadLine();
          if (line != null)
            res.Add(line);
        }
        while (line != null);
        reader.Close();
        return res;
      }
    }
    catch (Exception e)
    {
      Console.WriteLine("{0}\n", e.Message);
      return null;
    }
  }

  /// <summary>
  /// Loads a TextAsset (.txt, .csv, etc) and returns a List<string> containing each line.
  /// </summary>
  public static List<string> Load(TextAsset file, bool ignoreComments)
  {
    try
    {
      StringReader reader = new StringReader(file.text);
      string line;
      List<string> res = new List<string>();
      using (reader)
      {
        do
        {
          line = reader.ReadLine();
          if (line != null)
          {
            // Empty lines are always dropped. Lines are treated as comments only when "//" is in
            // the first two characters, so leading whitespace keeps them.
            if (string.IsNullOrEmpty(line) || ignoreComments && line.Length >= 2 && line[0] == '/' && line[1] == '/')
              continue;
            res.Add(line);
          }
        }
        while (line != null);
        reader.Close();
        return res;
      }
    }
    catch (Exception e)
    {
      Console.WriteLine("{0}\n", e.Message);
      return null;
    }
  }
}

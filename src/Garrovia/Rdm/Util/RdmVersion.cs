namespace Garrovia.Rdm.Util
{
  using System;

  public static class RdmVersion
  {
    public const int MajorVersion = 14;
    public const int MinorVersion = 1;
    public const int BuildNumber = 3194;
    /// <summary>
    /// Equals MajorVersion, MinorVersion and BuildNumber joined with dots, so change all four
    /// together.
    /// </summary>
    public const string Version = "14.1.3194";
    public const string PatchLevel = "4";
    public const string VersionDate = "[1-23-2019]";
    public const string Copyright = "Copyright (c) 2018 Garrovia Inc..  All Rights Reserved.";
  }
}

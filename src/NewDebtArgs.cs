/*
 * Event data holding an XML node; both getter and setter work on clones.
 */
using System;
using System.Xml;

namespace DebtManager
{
  public class NewDebtArgs : EventArgs
  {
    private XmlNode _data;
    public XmlNode Data
    {
      get { return _data.Clone(); }
      set { _data = value.Clone(); }
    }
  }
}

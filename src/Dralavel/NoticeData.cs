/*
 * Serializable notice record holding an id, its text, a distribution type, and date-time parts
 * stored as separate strings.
 */
using System;

namespace Dralavel {
  [Serializable]
  public class NoticeData {
    public string uniqueId;

    public string sentence;

    public DistributionType distributionType;

    public string year;

    public string month;

    public string day;

    public string hour;

    public string minute;

    public NoticeData(string Id, string text) {
      uniqueId = Id;
      sentence = text;
    }
  }
}

/*
 * User profile enums, each a closed set of lower-case choices, with the first member of each as
 * its zero default.
 */
namespace SponsorPay {
  public enum SPUserConnection {
    wifi,
    three_g
  }

  public enum SPUserEducation {
    other,
    none,
    high_school,
    in_college,
    some_college,
    associates,
    bachelors,
    masters,
    doctorate
  }

  public enum SPUserEthnicity {
    asian,
    black,
    hispanic,
    indian,
    middle_eastern,
    native_american,
    pacific_islander,
    white,
    /// <summary>
    /// C# allows the trailing comma after other, which keeps the value 8.
    /// </summary>
    other,
  }

  public enum SPUserGender {
    male,
    female,
    other
  }

  public enum SPUserMaritalStatus {
    single,
    relationship,
    married,
    divorced,
    engaged
  }

  public enum SPUserSexualOrientation {
    straight,
    bisexual,
    gay,
    unknown
  }
}

/// <summary>
/// Holds stat bonuses from skins. Addition and Description both walk the public fields through
/// reflection, so a newly added public int or float field takes part in both without further code.
/// </summary>
[System.Serializable]
public class SkinStatBonus
{
    public float attackSpeed;
    public int health, credits;
    public float skillCd, powerUpRate;

    public static SkinStatBonus operator +(SkinStatBonus b, SkinStatBonus c) {
        SkinStatBonus temp = new SkinStatBonus();
        System.Reflection.FieldInfo[] bonuses = typeof(SkinStatBonus).GetFields();
        foreach (var bonus in bonuses) {
            if (bonus.GetValue(b).GetType() == typeof(int)) {
                // Int fields are added as int. Every other field is cast to float, so a field of
                // another type would fail the cast.
                bonus.SetValue(temp, (int)bonus.GetValue(b) + (int)bonus.GetValue(c));
            } else {
                bonus.SetValue(temp, (float)bonus.GetValue(b) + (float)bonus.GetValue(c));
            }
        }
        return temp;
    }
    public string Description() {
        string temp = string.Empty;
        System.Reflection.FieldInfo[] bonuses = typeof(SkinStatBonus).GetFields();
        foreach (var bonus in bonuses) {
            // Fields equal to zero are left out; Convert.ToSingle reads both int and float fields.
            if (System.Convert.ToSingle(bonus.GetValue(this)) != 0) {
                string name = bonus.Name;
                // Walking backwards keeps the positions still to be checked valid while spaces are
                // inserted. A space goes before each character below 'a', such as capitals, so
                // "skillCd" becomes "skill Cd" and then "Skill Cd".
                for (int i = name.Length - 1; i >= 0; i--) {
                    if (name[i] < 'a') name = name.Insert(i, " ");
                }
                char[] letters = name.ToCharArray();
                letters[0] = char.ToUpper(letters[0]);
                name = new string(letters);

                var num = bonus.GetValue(this);
                string unit = string.Empty;
                // Float fields are treated as fractions and shown as percent, so attackSpeed 0.1
                // gives "Attack Speed +10%". Int fields print plainly, so health 2 gives "Health
                // +2".
                if (num.GetType() == typeof(float)) {
                    num = (float)num * 100f;
                    unit = "%";
                }
                temp += name + " +" + num + unit + "\n";
            }
        }
        // Trim drops the trailing newline.
        return temp.Trim();
    }
}

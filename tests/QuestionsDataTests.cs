/*
 * Checks QuestionsData.GetQuestion, which takes a category key and a question number as strings
 * and returns the stored question text, or the string "Key not found." when there is no such
 * question.
 */
using Xunit;

public class QuestionsDataTests
{
    /// <summary>
    /// Expected texts are compared exactly, so trailing spaces and the &lt;link=&gt; markup in a
    /// row are part of the stored text.
    /// </summary>
    [Theory]
    [InlineData("A_Inside_Bus", "12", "A_Inside_Bus 12 Items:Horns")]
    [InlineData("B_OutSide_Bus", "3", "B_OutSide_Bus 3 Items:Pupil Warning Lights ")]
    [InlineData("C_Engine_Comparment", "7", "C_Engine_Comparment 7 Items:Fuel System and Lines")]
    [InlineData("D_Underneath_Bus", "3", "D_Underneath_Bus 3 Items:<link=>Engine Mounts</link>, <link=>Transmission Mounts</link> and <link=>Starter Mounting</link>")]
    [InlineData("E_Lub_Maintenance", "6", "E_Lub_Maintenance 6 Items:Replace Engine Air Cleaner Filter ")]
    [InlineData("F_Road_Test", "1", "F_Road_Test 1 Items:Brake Performance - <link=>Park Brake</link>, <link=>Stopping Distance</link> and <link=>Equalization</link> ")]
    public void GetQuestion_gives_the_text_of_each_category(string category, string number, string text)
    {
        Assert.Equal(text, new QuestionsData().GetQuestion(category, number));
    }

    /// <summary>
    /// Each row gives a category's last valid number and the number one past it.
    /// </summary>
    [Theory]
    [InlineData("A_Inside_Bus", "21", "22")]
    [InlineData("B_OutSide_Bus", "5", "6")]
    [InlineData("C_Engine_Comparment", "8", "9")]
    [InlineData("D_Underneath_Bus", "13", "14")]
    [InlineData("E_Lub_Maintenance", "11", "12")]
    [InlineData("F_Road_Test", "3", "4")]
    public void GetQuestion_past_the_last_question_is_key_not_found(string category, string last, string past)
    {
        QuestionsData data = new QuestionsData();
        Assert.NotEqual("Key not found.", data.GetQuestion(category, last));
        Assert.Equal("Key not found.", data.GetQuestion(category, past));
        // Number "0" misses in every category, so numbering does not start at zero.
        Assert.Equal("Key not found.", data.GetQuestion(category, "0"));
    }
}

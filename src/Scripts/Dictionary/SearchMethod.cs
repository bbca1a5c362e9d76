/// <summary>
/// Init takes a word list, then Search returns an int per word.
/// </summary>
public interface SearchMethod {

    void Init(string[] words);
    int Search(string word);
}

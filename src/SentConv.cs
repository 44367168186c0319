/*
 * Plain data holders; SentConv is a list of sent entries with one canMove flag.
 */
using System.Collections.Generic;

public class conv
{
    public string consays;
    public bool canMove;
}

public class sent
{
    public string consays;
    public string whosays;
    public string whatsays;
    /// <summary>
    /// Each call overwrites all three fields.
    /// </summary>
    public void addsent(string con, string who, string what)
    {
        consays = con;
        whosays = who;
        whatsays = what;
    }

}


public class SentConv : List<sent>
{
    public bool canMove;
}

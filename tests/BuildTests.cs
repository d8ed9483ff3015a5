/*
 * Checks two pieces of the app on their own, without starting it: PBKDF2's encrypt and decrypt
 * round trip, and how HappyAPI.onResponse turns a "method|json" reply into an onAPIResponse or
 * onAPIError event. The assembly attribute makes all test classes run one at a time, as they share
 * static state such as Host, wappleWrapper and environment variables.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildTests
{
    [Fact]
    public void Encrypt_ReturnsBase64CipherTextThatDecryptsBack()
    {
        Host.Reset();
        string cipher = PBKDF2._Instance.encrypt("secret text");

        // The cipher text is Base64, and its decoded bytes must not contain the plain text.
        Assert.DoesNotContain("secret", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(cipher)));
        Assert.Equal("secret text", PBKDF2._Instance.decrypt(cipher));
    }

    [Fact]
    public void OnResponse_ParsesListGoodsAndRaisesErrorsWithoutData()
    {
        Host.Reset();
        HappyAPI api = new GameObject("HappyAPI").AddComponent<HappyAPI>();
        string method = null, errorMethod = null;
        Hashtable data = null;
        HappyAPI.tError error = HappyAPI.tError.noerr;
        api.onAPIResponse += (m, d) => { method = m; data = d; };
        api.onAPIError += (m, e, msg) => { errorMethod = m; error = e; };

        api.onResponse("listGoods|{\"result\":{\"data\":[{\"id\":\"g1\",\"d\":{\"desc\":\"Mongi01\",\"purchased\":true}},{\"id\":\"g2\",\"d\":{\"desc\":\"Mongi02\",\"purchased\":false}}]}}");
        Assert.Equal("listGoods", method);
        Assert.Equal(2, data.Count);
        // Array items of the result's data come back as a Hashtable keyed "[0]", "[1]" and so on.
        Hashtable second = (Hashtable)data["[1]"];
        Assert.Equal("g2", second["id"]);
        Assert.Equal(false, ((Hashtable)second["d"])["purchased"]);
        Assert.Equal(true, ((Hashtable)((Hashtable)data["[0]"])["d"])["purchased"]);

        api.onResponse("buyGoodWithID|{\"result\":{\"error\":403,\"msg\":\"no coins\"}}");
        Assert.Equal("buyGoodWithID", errorMethod);
        // A reply with an error code and no data raises onAPIError, with 403 mapped to
        // PermissionDenied.
        Assert.Equal(HappyAPI.tError.PermissionDenied, error);
    }
}

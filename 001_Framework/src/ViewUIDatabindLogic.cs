/*
 * Base databind logic whose Bind coroutine ends at once without binding anything.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewUIDatabindLogic : UIViewDataBind
    {
        public override IEnumerator<float> Bind(DataBind dataBind)
        {
            yield break;
        }
    }

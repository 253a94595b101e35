<script>
function DecryptBlocks() {
  var key = window.prompt("{PromptTitle}\n{PromptPassphrase}");
  if (key === null) return;
  var blocks = document.querySelectorAll("code.encrypted-block");
  try {
    for (var i = 0; i < blocks.length; i++) {
      blocks[i].setAttribute("data-plain", GibberishAES.dec(blocks[i].getAttribute("data-crypt"), key));
      blocks[i].textContent = blocks[i].getAttribute("data-plain");
    }
  } catch (e) {
    window.alert("{PromptBadkey}");
  }
}
function TogglePassword(id) {
  var block = document.querySelector('code[data-crypt-id="' + id + '"]');
  var plain = block.getAttribute("data-plain");
  if (plain !== null) block.textContent = block.textContent === plain ? "########" : plain;
}
document.addEventListener("DOMContentLoaded", DecryptBlocks);
</script>
